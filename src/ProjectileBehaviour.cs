/*
 * A base class for units that fly at a target. Each unpaused frame, StateControl dispatches on
 * state to the virtual TraceBehaviour, EnterCoreBehaviour or DestroyingBehaviour, which subclasses
 * override. When enabled, it also line-casts to the target to fill in interrupted. The shared
 * currentSpeed and orthogonalDirectionSpeed are reset in Initialize and set when the protector
 * blocks the unit or it enters the core; subclass movement then reads them. When the center is
 * destroyed or the phase stops running, units still idle or tracing are switched to DESTROYED.
 */
using UnityEngine;

public class ProjectileBehaviour : UnitBehaviour {
	/// <summary>
	/// Speed along the target line; subclasses subtract or negate it to move away from the target.
	/// </summary>
	protected float currentSpeed;
	/// <summary>
	/// Sideways speed copied from the protector's rotator at the moment of a block or a core entry.
	/// </summary>
	protected float orthogonalDirectionSpeed;
	
	[SerializeField]
	private Transform filledPart;
	[SerializeField]
	private Transform borderPart;
	/// <summary>
	/// Whichever of the filled or border part is shown; chosen in Initialize.
	/// </summary>
	private Transform activatedPart;
	
	protected SpriteRenderer spriteRendererCached;
	
	[SerializeField]
	private bool isLineCastingRequired;
	/// <summary>
	/// Updated only when isLineCastingRequired is set; otherwise it keeps its last value.
	/// </summary>
	protected bool interrupted;

	protected bool hitten = false;

	[SerializeField]
	private eRESERVED_SOUND protectedSound = eRESERVED_SOUND.ARROW;
	
	#region Structure	
	public float OrthogonalDirectionSpeed {
		get {
			return orthogonalDirectionSpeed;
		}
		set {
			orthogonalDirectionSpeed = value;
		}
	}
	public Transform ActivatedPart {
		get {
			return activatedPart;
		}
	}
	public SpriteRenderer SpriteRendererCached {
		get {
			return spriteRendererCached;
		}
	}
	public bool Hitten {
		get {
			return hitten;
		}
		set {
			hitten = value;
		}
	}
	#endregion
	
	#region Main Method
	protected override void Initialize()
	{
		// Exactly one of the two parts is active, depending on IsBorder.
		filledPart.gameObject.SetActive(!unitData.IsBorder);
		borderPart.gameObject.SetActive(unitData.IsBorder);
		activatedPart = (unitData.IsBorder)? borderPart : filledPart;

		spriteRendererCached = ActivatedPart.GetComponent<SpriteRenderer>();
		spriteRendererCached.color = Singleton<ColorPalette>.Instance.TargetColor.UnitColor;
		
		currentSpeed = 0;
		orthogonalDirectionSpeed = 0;
		hitten = false;
	}
	protected override void Update()
	{
		base.Update();
		
		if( eUI_PHASE.PAUSE == Singleton<UIManager>.Instance.Phase ){
			return;
		}

		StateControl();
		if( isLineCastingRequired )
		{
			LineCasting();
		}
		
	}
	protected override void StateControl ()
	{
		switch(state)
		{
		case eUNIT_STATE.IDLENESS:
			// Idling lasts a single frame; movement starts on the next update.
			state = eUNIT_STATE.TRACE;
			break;
		case eUNIT_STATE.TRACE:
			TraceBehaviour();
			break;
		case eUNIT_STATE.ENTERCORE:
			EnterCoreBehaviour();
			break;
		case eUNIT_STATE.DESTROYED:
			DestroyingBehaviour();
			break;
		default:
			break;
		}		
		
		// Core Control
		if( eCENTER_STATE.DESTROYED == Singleton<GameManager>.Instance.Center.State )
		{
			// Units already entering the core or destroyed are left alone; the early return also
			// skips the phase check below, which makes the same test.
			if( eUNIT_STATE.IDLENESS != state && eUNIT_STATE.TRACE != state ){
				return;
			}			
			EndPhaseResult();
		}		
		
		// Phase Control
		{
			PhaseController controller = Singleton<PhaseManager>.Instance.CurrentPhase;
			// If the core check above already set DESTROYED, this block returns, so EndPhaseResult
			// runs at most once per frame.
			if( null == controller || ePHASE_STATE.RUN != controller.State ){
				if( eUNIT_STATE.IDLENESS != state && eUNIT_STATE.TRACE != state ){
					return;
				}
				EndPhaseResult();
			}
		}
	}
	private void LineCasting()
	{
		// CheckCollision
		interrupted = Physics2D.Linecast(transformCached.position, targetTransform.position, 1 << LayerMask.NameToLayer("Protector"));	// collides with protector
		Debug.DrawLine(transformCached.position, targetTransform.position, (true == interrupted)? Color.red : Color.white);	// draw red if collides
	}
	protected virtual void TraceBehaviour ()
	{
		// Speed eases from zero toward the unit speed at rate 3.
		currentSpeed = Mathf.Lerp(currentSpeed, unitData.Speed, Time.deltaTime * 3f);		
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		transformCached.position += targetVelocity * currentSpeed * Time.deltaTime;		
	}
	protected virtual void EnterCoreBehaviour ()
	{
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		// A fixed 0.5 units per second creep after entering the core.
		transformCached.position += targetVelocity * 0.5f * Time.deltaTime;		
	}
	protected virtual void DestroyingBehaviour ()
	{
		currentSpeed = Mathf.Lerp(currentSpeed, 0f, Time.deltaTime * 1.75f);
		
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);
		
		// Both the sideways and forward terms are subtracted, so the unit slides and backs away
		// while its speed decays to zero.
		transformCached.position -= crossVector * orthogonalDirectionSpeed * 3f * Time.deltaTime;		
		transformCached.position -= targetVelocity * currentSpeed * Time.deltaTime;
	}
	
	public override void ProtectedResult ()
	{
		base.ProtectedResult ();

		// protected sound
		float volumeScale = 0.25f + 0.75f * Mathf.Clamp( unitData.Damage / 20f, 0f, 1f );
		Singleton<SoundManager>.Instance.PlayEffect(protectedSound, volumeScale);

		// Result
		currentSpeed = unitData.Speed;
		orthogonalDirectionSpeed = Singleton<GameManager>.Instance.Protector.Rotator.ExternalSpeed;
		hitten = true;
	}

	public override void EnterTheCoreResult ()
	{
		base.EnterTheCoreResult ();

		orthogonalDirectionSpeed = Singleton<GameManager>.Instance.Protector.Rotator.ExternalSpeed;
		hitten = true;
	}

	protected virtual void EndPhaseResult()
	{
		state = eUNIT_STATE.DESTROYED;
		
		// Each entry of the inherited destroyer array is told PhaseEnd.
		for( int i=0; i<destroyer.Length ; ++i ){
			destroyer[i].PhaseEnd();
		}
		// The retreat starts at full speed and then decays in DestroyingBehaviour.
		currentSpeed = unitData.Speed;
	}
	#endregion
}
