/*
 * Holds the per-arrow tuning that ArrowBehaviour reads: how long each mode lasts, the scale for
 * each mode and the kite-mode speed multiplier.
 */
using UnityEngine;

[System.Serializable]
public class ArrowData
{
	//Alt Mode.
	[SerializeField] private float modeInterval = 1.0f;
	[SerializeField] private Vector2 kiteScale = new Vector2(1.0f, 2.0f);
	[SerializeField] private Vector2 offenseScale = new Vector2(1.0f, 1.0f);
	[SerializeField] private float kiteSpeedFactor = 0.25f;


	public float ModeInterval						{get{return this.modeInterval;}}

	public Vector2 KiteScale						{get{return this.kiteScale;}}

	public Vector2 OffenseScale						{get{return this.offenseScale;}}

	public float KiteSpeedFactor					{get{return this.kiteSpeedFactor;}}
}
