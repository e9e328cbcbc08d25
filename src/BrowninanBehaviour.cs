/*
 * A projectile that wanders toward its target by switching between two phases: in one it steers
 * straight at the target, and in the other it holds a randomly chosen direction. PhaseControl
 * switches the phase on a shared timer each unpaused frame. TraceBehaviour, which the base state
 * machine calls, reads the phase to choose the steering goal, turns the current heading toward it
 * and moves at a speed that eases up to the unit's speed. The other states use the same heading
 * smoothing, but they steer away from the target or creep slowly into it.
 */
using UnityEngine;

public class BrowninanBehaviour : ProjectileBehaviour {
	#region Enumerator
	public enum eBRAWNIAN_PHASE
	{
		SANE = 0,
		INSANE
	}
	#endregion
	/// <summary>
	/// Seconds spent in the current phase. It resets on every phase switch and grows at the end of
	/// PhaseControl, so each check sees the time as it stood before this frame.
	/// </summary>
	private float pastTimeForInterval;

	private Vector3 currentVelocity = Vector3.zero;
	private Vector3 targetVelocity = Vector3.zero;
	/// <summary>
	/// INSANE means heading toward the random targetVelocity; SANE means TraceBehaviour overwrites
	/// targetVelocity with the direction to the target every frame.
	/// </summary>
	private eBRAWNIAN_PHASE phase = eBRAWNIAN_PHASE.INSANE;

	[SerializeField]
	private float intervalForSound = 0.3f;
	[SerializeField]
	private float intervalForInsane = 0.3f;
	#region Main Method

	protected override void Initialize()
	{
		base.Initialize();

		// 무작위 방향으로 이동하려는 성질을 갖본 방향 설정
		float currentDegree = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
		// A unit vector in the XY plane; for example, 90 degrees gives (0, 1, 0).
		currentVelocity = new Vector3(1f * Mathf.Cos(currentDegree), 1f * Mathf.Sin(currentDegree), 0f);
		targetVelocity = currentVelocity;
		// The integer Range(0, 2) returns 0 or 1, so each phase is equally likely at spawn.
		phase = (0 < UnityEngine.Random.Range(0, 2)) ? eBRAWNIAN_PHASE.INSANE : eBRAWNIAN_PHASE.SANE;
		pastTimeForInterval = 0f;
		// Starts invisible; TraceBehaviour then grows it toward (1, 0.75, 1).
		ActivatedPart.transform.localScale = Vector3.zero;
	}
	protected override void Update()
	{
		base.Update();

		if( eUI_PHASE.PAUSE == Singleton<UIManager>.Instance.Phase ){
			return;
		}

		PhaseControl();
	}
	private void PhaseControl()
	{
		switch (phase)
		{
		case eBRAWNIAN_PHASE.INSANE:
			if (intervalForInsane < pastTimeForInterval)
			{
				phase = eBRAWNIAN_PHASE.SANE;
				pastTimeForInterval = 0f;
			}
			break;
		case eBRAWNIAN_PHASE.SANE:
			if (intervalForSound < pastTimeForInterval)
			{
				// A new random heading is picked only when SANE ends, so the INSANE stretch that
				// follows keeps one fixed goal direction.
				float currentDegree = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
				targetVelocity = new Vector3(1f * Mathf.Cos(currentDegree), 1f * Mathf.Sin(currentDegree), 0f);
				phase = eBRAWNIAN_PHASE.INSANE;
				pastTimeForInterval = 0f;
			}
			break;
		}
		pastTimeForInterval += Time.deltaTime;
	}
	protected override void TraceBehaviour ()
	{
		if (eBRAWNIAN_PHASE.SANE == phase)
		{
			targetVelocity = (targetTransform.position - transformCached.position).normalized;
		}
		// Slerp with t = deltaTime * 3 turns the heading by a fraction of the remaining angle
		// (about 5% per frame at 60 fps), so the path curves instead of snapping.
		currentVelocity = Vector3.Slerp(currentVelocity, targetVelocity, Time.deltaTime * 3f);
		// Atan2 turns the heading into a Z angle, for example (0, 1) becomes 90 degrees, so the
		// sprite faces the way it moves.
		float targetDegree = Mathf.Atan2(currentVelocity.y, currentVelocity.x) * Mathf.Rad2Deg;
		transformCached.rotation = Quaternion.Euler(0f, 0f, targetDegree);
		
		ActivatedPart.transform.localScale = Vector3.Lerp(ActivatedPart.transform.localScale, new Vector3(1f, 0.75f, 1f), Time.deltaTime * 3f);

		// Speed starts at 0 from the base Initialize and eases slowly toward the unit speed.
		currentSpeed = Mathf.Lerp(currentSpeed, unitData.Speed, Time.deltaTime * 0.75f);
		transformCached.position += currentVelocity * currentSpeed * Time.deltaTime;
	}

	protected override void DestroyingBehaviour ()
	{
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;

		// Steers toward the opposite of the target direction, so a destroyed projectile curves
		// away while its speed decays.
		currentVelocity = Vector3.Slerp(currentVelocity, -targetVelocity, Time.deltaTime * 3f);
		float targetDegree = Mathf.Atan2(currentVelocity.y, currentVelocity.x) * Mathf.Rad2Deg;
		transformCached.rotation = Quaternion.Euler(0f, 0f, targetDegree);

		currentSpeed = Mathf.Lerp(currentSpeed, 0f, Time.deltaTime * 1.75f);
		transformCached.position += currentVelocity * currentSpeed * Time.deltaTime;
	}
	protected override void EnterCoreBehaviour ()
	{
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;

		// Normalized so the step below is a fixed 0.5 units per second.
		currentVelocity = Vector3.Slerp(currentVelocity, targetVelocity, Time.deltaTime * 3f).normalized;
		float targetDegree = Mathf.Atan2(currentVelocity.y, currentVelocity.x) * Mathf.Rad2Deg;
		transformCached.rotation = Quaternion.Euler(0f, 0f, targetDegree);
		
		transformCached.position += currentVelocity * 0.5f * Time.deltaTime;
	}

	public override void ProtectedResult ()
	{
		base.ProtectedResult ();

		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;

		// The heading flips straight away from the target at once; the base call has already
		// restored full speed and stored the protector's rotation speed.
		currentVelocity = -targetVelocity;
	}
	#endregion
}
