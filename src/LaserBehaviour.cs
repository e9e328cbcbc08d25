/*
 * A laser unit that circles the world origin at its starting distance and, each frame, casts a ray
 * toward the target to decide whether the protector blocks it or it reaches the core. StateControl
 * moves the laser from a setup wait (IDLENESS) to firing (TRACE). Once the current phase stops
 * running it moves to DESTROYED, which fades out and deactivates the object after another setup
 * time. LaserControl draws the beam and applies score or core damage and healing per second while
 * firing. It also eases alpha, texture scroll and sound volume toward targets that StateControl
 * sets.
 */
using UnityEngine;

[System.Serializable]
public class LaserData{	// Laser data
	[SerializeField]	[Range(0f, 360f)]
	private float startingDegree;			// Starting degree on unit circle
	[SerializeField]	[Range(0f, 1f)]
	private float thickness = 0.25f;		// Thickness of laser
	[SerializeField]
	private float setupTime = 1f;
	[SerializeField]
	private bool isRandomStartDegree = true;

	//INTERFACE
	public float Thickness	{
		get	{	return thickness;	}
	}
	public float SetupTime	{
		get {	return setupTime;	}
	}
	public float StartingDegree	{
		get	{	return startingDegree;	}
	}
	public bool IsRandomStartDegree	{
		get	{	return isRandomStartDegree;	}
	}
}

[RequireComponent(typeof(LineRenderer))]
public class LaserBehaviour : UnitBehaviour {
	#region Field
	[HideInInspector][SerializeField]
	protected LaserData laserData;

	/// <summary>
	/// Cached in Awake; Initialize and LaserControl both rely on it.
	/// </summary>
	private LineRenderer line;

	/// <summary>
	/// The current alpha values are eased by MoveTowards in LaserControl; StateControl only changes
	/// the target values.
	/// </summary>
	private float currentStartAlpha;
	private float targetStartAlpha;
	private float currentEndAlpha;
	private float targetEndAlpha;

	/// <summary>
	/// Grows without limit and drives the material texture scroll.
	/// </summary>
	private float textureOffset;

	/// <summary>
	/// Orbit angle in degrees; it decreases each frame, so the laser turns clockwise.
	/// </summary>
	private float currentDegree = 0f;
	private float currentStatePastTime = 0f;

	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]	[Range(0f, 1f)]
	private float volume;
	private float targetVolume = 0f;

	[SerializeField]
	private float textureAnimationSpeed = 5f;

	private Color startColor = Color.white;
	private Color endColor = Color.white;
	#endregion
	#region Structure
	public LaserData LaserData
	{
		get{	return laserData;	}
		set{	laserData = value;	}
	}
	public float TextureAnimationSpeed
	{
		get{	return textureAnimationSpeed;	}
	}
	#endregion
	#region Main Method - Building
	protected override void Awake()
	{
		base.Awake();

		line = GetComponent<LineRenderer>();
	}
	protected override void Initialize()
	{
		currentStatePastTime = 0f;
		textureOffset = 0f;					
		if( true == laserData.IsRandomStartDegree ){
			currentDegree = Random.Range(0f, 360f);
		}else{
			currentDegree = laserData.StartingDegree;
		}	
		
		line.SetWidth(laserData.Thickness, laserData.Thickness);	// set thickness of laser
		
		{	// Definition of color
			// Negative units use the unit color and other types use the center color, with the
			// same color at both ends.
			sPHASECOLOR colorData = Singleton<ColorPalette>.Instance.TargetColor;

			startColor = (eUNIT_TYPE.NEGATIVE == unitData.Type) ? colorData.UnitColor : colorData.CenterColor;
			endColor = (eUNIT_TYPE.NEGATIVE == unitData.Type) ? colorData.UnitColor : colorData.CenterColor;
			
			startColor.a = 0f;
			currentStartAlpha = 0f;
			// During setup only the end at the laser's own position fades in, to 0.75, while the
			// end toward the target stays hidden.
			targetStartAlpha = 0.75f;
			endColor.a = 0f;
			currentEndAlpha = 0f;
			targetEndAlpha = 0f;
			line.SetColors(startColor, endColor);
		}

		// The target volume combines this laser's volume with the master volume; audio starts
		// silent and fades in through LaserControl.
		targetVolume = volume * Singleton<SoundManager>.Instance.MasterVolume;
		audioSource.volume = 0.0f;
		if( CachedDataManager.IsSoundOn )
			audioSource.Play();
	}
	#endregion
	#region Main Method - Updating
	protected override void Update()
	{
		base.Update();

		if( eUI_PHASE.PAUSE == Singleton<UIManager>.Instance.Phase ){
			return;
		}

		// Order matters: state first, then move to the new orbit position, then cast and draw from
		// that position.
		StateControl();
		CircularMovement();
		LaserControl();
	}
	protected override void StateControl ()
	{
		// Behaviour
		switch(state)
		{
		case eUNIT_STATE.IDLENESS:	// default state
			currentStatePastTime += Time.deltaTime;		// increase countdown
			if( laserData.SetupTime < currentStatePastTime ){	// determine if the time is up.
				currentStatePastTime = 0f;
				// Once firing begins, both ends fade toward full opacity.
				targetStartAlpha = 1f;
				targetEndAlpha = 1f;

				state = eUNIT_STATE.TRACE;	// transform into a new state
			}
			break;
		// Firing needs no timed work here; all per-frame effects happen in LaserControl.
		case eUNIT_STATE.TRACE:		// target moves along the target range
			break;
		case eUNIT_STATE.DESTROYED:	// target is destroyed, either by a bomb or the phase is complete.
			currentStatePastTime += Time.deltaTime;		// increase countdown
			if( laserData.SetupTime < currentStatePastTime ) {	// determine if the time is up.
				audioSource.Stop();
				currentStatePastTime = 0f;
				gameObject.SetActive(false);
			}
			break;
			
		default:
			break;
		}
		
		// Phase Control
		{
			PhaseController controller = Singleton<PhaseManager>.Instance.CurrentPhase;
			// With no phase, or a phase that is not running, the laser fades out once: the start
			// end fades to zero, the far end jumps to 0.3 and then fades, and the volume goes to
			// zero.
			if( null == controller || ePHASE_STATE.RUN != controller.State ){
				if( eUNIT_STATE.DESTROYED != state ){
					targetStartAlpha = 0f;
					currentEndAlpha = 0.3f;
					targetEndAlpha = 0f;
					targetVolume = 0f;

					state = eUNIT_STATE.DESTROYED;
				}
			}
		}
	}
	private void LaserControl()
	{
		// CheckCollision
		RaycastHit2D hit = Physics2D.Raycast(transformCached.position, targetTransform.position - transformCached.position, unitData.StartingDistance, 1 << LayerMask.NameToLayer("Protector"));
		if ( hit )
		{	// Protected
			// The drawn segment keeps the full laser-to-target length and direction but is shifted
			// back so it ends exactly at the hit point.
			line.SetPosition(0, transformCached.position + ( (Vector3)hit.point - targetTransform.position ) );
			line.SetPosition(1, hit.point);

			// Called every blocked frame, so the score builds up continuously.
			ProtectedResult();
		}else
		{	// Reach
			Vector3 direction = transformCached.position - targetTransform.position;
			// The beam stops short of the target by the stability ratio in units; for example, at
			// half of MAX_STABILITY it ends 0.5 units out.
			float stability = Singleton<GameManager>.Instance.Center.Stability / CenterBehaviour.MAX_STABILITY;
			Vector3 endPosition = targetTransform.position + direction.normalized * stability * 1f;

			line.SetPosition(0, transformCached.position);
			line.SetPosition(1, endPosition);

			EnterTheCoreResult();
		}

		// alpha control
		currentStartAlpha = Mathf.MoveTowards(currentStartAlpha, targetStartAlpha, Time.deltaTime * 1.5f);
		startColor.a = currentStartAlpha;
		currentEndAlpha = Mathf.MoveTowards(currentEndAlpha, targetEndAlpha, Time.deltaTime * 1.5f);
		endColor.a = currentEndAlpha;
		line.SetColors(startColor, endColor);

		// texture animation control
		textureOffset += Time.deltaTime * textureAnimationSpeed;
		// The negative X offset scrolls the texture along the line at textureAnimationSpeed units
		// per second.
		for( int i=0; i<line.materials.Length; ++i ){
			line.materials[i].SetTextureOffset("_MainTex", Vector2.right * -textureOffset);
		}

		// sound volume control
		audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, Time.deltaTime * 2f);
	}
	private void CircularMovement()
	{
		// The position is rebuilt from the angle each frame, around the world origin rather than
		// around targetTransform.
		float rad = currentDegree * Mathf.Deg2Rad;
		transformCached.position = new Vector3(unitData.StartingDistance * Mathf.Cos(rad), unitData.StartingDistance * Mathf.Sin(rad), 0);
		// Speed is in degrees per second; for example, a speed of 30 completes a turn in 12 s.
		currentDegree -= unitData.Speed * Time.deltaTime;
	}
	#endregion
	#region Main Method - Updating
	public override void ProtectedResult()
	{
		if( eUNIT_STATE.TRACE != state ){	// unit is not moving to target transform
			return;
		}
		
		if( eUNIT_TYPE.NEGATIVE == unitData.Type ){
			// Score is per second while blocked; for example, a score of 10 held for 2 s adds
			// about 20.
			Singleton<GameManager>.Instance.AddScore(unitData.Score * Time.deltaTime);
		}
	}

	public override void EnterTheCoreResult ()
	{
		if( eUNIT_STATE.TRACE != state ){	// unit is not moving to target transform
			return;
		}
		
		if( eUNIT_TYPE.NEGATIVE == unitData.Type ){
			Singleton<GameManager>.Instance.Center.Damage(unitData.Damage * Time.deltaTime);
			// Pushes the core along the direction from laser to target at 1.25 times the damage
			// per second.
			Singleton<GameManager>.Instance.Center.PushTheCore((targetTransform.position - base.transform.position).normalized * unitData.Damage * 1.25f * Time.deltaTime);
		}else if( eUNIT_TYPE.POSITIVE == unitData.Type ){
			Singleton<GameManager>.Instance.Center.Heal(unitData.Healing * Time.deltaTime);
		}
	}
	#endregion
}
