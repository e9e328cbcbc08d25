/*
 * A spinning projectile that moves toward its target while also sliding sideways. When line
 * casting is enabled and the base cast reports the line to the target as blocked, it shifts weight
 * from the forward push to the sideways push. Its spin speeds up with the protector rotation speed
 * recorded at the last hit.
 */
using UnityEngine;

public class CrossBehaviour : ProjectileBehaviour {		
	[SerializeField]
	private float interruptedCrossFactor = 2f;
	[SerializeField]
	private float interruptedForwardFactor = 0.85f;
		
	private float crossFactor = 1f;
	private float forwardFactor = 1f;

	[SerializeField]
	private float selfRotatingSpeed = 360f;

	#region Main Method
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
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		// Crossing the target direction with +Z gives its perpendicular in the XY plane; for
		// example, (1, 0, 0) x (0, 0, 1) = (0, -1, 0).
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);

		if( true == interrupted )	// target is blocked
		{
			// 가로 방향 속도의 비율을 증가 시킴
			crossFactor = Mathf.Lerp(crossFactor, interruptedCrossFactor, Time.deltaTime * 5f);
			forwardFactor = Mathf.Lerp(forwardFactor, interruptedForwardFactor, Time.deltaTime * 5f);
		}else
		{
			crossFactor = Mathf.Lerp(crossFactor, 1f, Time.deltaTime * 5f);
			forwardFactor = Mathf.Lerp(forwardFactor, 1.15f, Time.deltaTime * 5f);
		}		

		// Both terms use the unit speed directly rather than currentSpeed, so tracing starts at
		// full speed with no ramp-up.
		transformCached.position += crossVector * unitData.Speed * crossFactor * Time.deltaTime;		
		transformCached.position += targetVelocity * unitData.Speed * forwardFactor * Time.deltaTime;
	}

	protected override void DestroyingBehaviour ()
	{
		currentSpeed = Mathf.Lerp(currentSpeed, 0f, Time.deltaTime * 1.75f);

		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);
		
		// The sideways term subtracts three times the recorded orthogonal speed, so a fast
		// protector spin can reverse the sideways slide.
		transformCached.position += crossVector * (currentSpeed - orthogonalDirectionSpeed * 3f) * Time.deltaTime;		
		transformCached.position -= targetVelocity * currentSpeed * Time.deltaTime;
	}

	private void RotateObject()
	{
		// Adds 720 degrees per second for each unit of recorded orthogonal speed on top of the
		// base spin rate.
		transformCached.eulerAngles += Vector3.forward * Time.deltaTime * ( selfRotatingSpeed + OrthogonalDirectionSpeed * 2f * 360f );
	}
	#endregion
}
