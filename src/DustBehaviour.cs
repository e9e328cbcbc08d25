/*
 * A fragment projectile that spins at a random rate and eases toward its target. Its starting
 * speed and sideways speed can be set from outside, and SquareBehaviour does this for each
 * fragment it spawns. Speed is lerped toward the unit speed, so a negative starting speed first
 * carries the fragment away from the target before it turns back. For gracePeriod seconds after
 * Initialize, blocks by the protector are ignored.
 */
using UnityEngine;

public class DustBehaviour : ProjectileBehaviour {
	// Protected with certain time
	private float bornTime;
	[SerializeField]
	protected float gracePeriod = 0.5f;

	private float selfRotatingSpeed = 180f;
	
	/// <summary>
	/// Lets a spawner set the starting speed directly, including negative values that move the
	/// fragment away from the target.
	/// </summary>
	public float CurrentSpeed {
		get {
			return currentSpeed;
		}
		set {
			currentSpeed = value;
		}
	}
	
	#region Main Method
	protected override void Initialize()
	{
		base.Initialize();

		// Start time for the grace-period check in ProtectedResult.
		bornTime = Time.time;
		transformCached.localScale = Vector2.one;
		selfRotatingSpeed = UnityEngine.Random.Range(180f, 360f);
	}
	protected override void Update()
	{
		base.Update();
		
		if( eUI_PHASE.PAUSE == Singleton<UIManager>.Instance.Phase ){
			return;
		}
		
		RotateObject();
	}
	protected override void TraceBehaviour ()
	{	
		currentSpeed = Mathf.Lerp(currentSpeed, unitData.Speed, Time.deltaTime * 1.75f);
		
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);
		
		// Sideways slide at three times the recorded orthogonal speed, in the opposite direction
		// to the cross vector.
		transformCached.position -= crossVector * orthogonalDirectionSpeed * 3f * Time.deltaTime;		
		transformCached.position += targetVelocity * currentSpeed * Time.deltaTime;
	}
	
	protected override void DestroyingBehaviour ()
	{
		currentSpeed = Mathf.Lerp(currentSpeed, 0f, Time.deltaTime * 1.75f);		
		
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);
		
		transformCached.position -= crossVector * orthogonalDirectionSpeed * 1f * Time.deltaTime;
		transformCached.position -= targetVelocity * currentSpeed * Time.deltaTime;
	}
		
	public override void ProtectedResult ()
	{
		// Dust behavior does not give any data to protector
		if( gracePeriod > (Time.time - bornTime) ){
			// Inside the grace period the base handling is skipped entirely, so there is no sound,
			// speed reset or hit flag; for example, a block 0.3 s after spawn is ignored with the
			// default 0.5.
			return;
		}
		
		base.ProtectedResult ();
	}

	private void RotateObject()
	{
		// Spins the opposite way to Cross and Square, at the random 180 to 360 degrees per second
		// picked in Initialize.
		transformCached.eulerAngles -= Vector3.forward * Time.deltaTime * selfRotatingSpeed;
	}
	#endregion
}
