/*
 * Serializable, inspector-editable settings for a stinger unit, exposed through read-only
 * properties: a mode interval, separate scales for orbit and offense, and an orbit speed.
 */
using UnityEngine;

[System.Serializable]
public class StingerData {
	[SerializeField]
	private float modeInterval = 1f;
	[SerializeField]
	private Vector2 orbitScale = new Vector2(1f, 1f);
	[SerializeField]
	private Vector2 offenseScale = new Vector2(0.5f, 0.5f);
	[SerializeField]
	private float orbitSpeed = 30f;

	//INTERFACE
	public float ModeInterval	{
		get	{	return modeInterval;	}
	}
	public Vector2 OrbitScale	{
		get	{	return orbitScale;	}
	}
	public Vector2 OffenseScale {
		get {
			return offenseScale;
		}
	}
	public float OrbitSpeed {
		get {
			return orbitSpeed;
		}
	}
}
