/*
 * Pulls the object back toward origin like a damped spring. The acceleration field works as a
 * velocity: it grows with the offset from origin, and AddForce adds impulses divided by mass.
 * Nothing moves while the UI is paused.
 */
using UnityEngine;

public class Spring : MonoBehaviour
{
   
	Transform transformCached;

	[SerializeField] Vector3 origin = Vector3.zero;
	[SerializeField] float mass = 1f;
	[SerializeField] float elasticity = 20f;
	Vector3 acceleration = Vector3.zero;

	public Vector3 Origin
	{
		get { return origin; }
		set { origin = value; }
	}
	void Awake () {
		transformCached = transform;
	}

	void Update () 
	{
		if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			return;

		PositionControl();
	}

	void PositionControl() 
	{
		transformCached.position += acceleration * Time.deltaTime;
		acceleration += (origin - transformCached.position) * elasticity * Time.deltaTime;

		// This extra pull toward origin, at a quarter of elasticity per second, takes energy out
		// so the swinging dies down.
		transformCached.position = Vector3.Lerp(transformCached.position, origin, Time.deltaTime * elasticity * 0.25f);
	}

	public void AddForce(Vector3 force) {
		acceleration += force / mass;
	}

}
