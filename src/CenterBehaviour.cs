/*
 * This drives the central core: its stability value, a state machine over stable, destroyed, reset
 * and recovery, and a Spring whose origin places the core at the centre or the bottom. A
 * projectile entering the trigger plays a hit sound scaled by its damage, pushes the spring and
 * spawns a pooled collision effect. Damage and Heal change stability only while the core is
 * stable, and reaching zero destroys it. Destruction runs a slow-motion coroutine on the game's
 * time scale, plays the explosion and then drops the core to the bottom if the game is over. All
 * of this halts while the UI is paused.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Spring))]
public class CenterBehaviour : MonoBehaviour
{
	/*
	 *	Constants
	 */
	public const float MAX_STABILITY = 100f;
	
	
	/*
	 *	Member Fields
	 */

	// inspector
	[SerializeField] eCENTER_STATE state;
	[SerializeField] float centerPosition;
	/// <summary>
	/// Stability is kept between 0 and MAX_STABILITY. It also sets the core's target scale, so 100
	/// gives a scale of 1.
	/// </summary>
	[SerializeField] float stability = MAX_STABILITY;
	[SerializeField] float resilience = 10f;
	[SerializeField] float bottomPosition = -3f;
	[SerializeField] Transform core;
	[SerializeField] Transform aura;
	[SerializeField] Animation coreExplosion;

	// caches
	Transform transformCached;
	Spring spring;

	// private fields
	eCENTER_STATE lastTickState = eCENTER_STATE.DESTROYED;
	

	/*
	 *	Properties
	 */
	
	public eCENTER_STATE State
	{
		get { return state; }
	}

	public float Stability
	{
		get { return stability; }
	}

	public Transform Core
	{
		get { return core; }
	}
	
	public Transform Aura
	{
		get { return aura; }
	}
	


	/*
	 *	MonoBehaviour
	 */
	
	void Awake()
	{
		spring = GetComponent<Spring>();
		transformCached = GetComponent<Transform>();
	}

	void Update()
	{
		if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			return;

		StateControl();

		UpdateTransform();
	}

	void StateControl()
	{
		bool stateChanged = lastTickState != state;
		
		switch (state)
		{
		case eCENTER_STATE.STABLE:
			// recovery slowly
			stability += Time.deltaTime * resilience;
			stability = Mathf.Clamp(stability, 0f, MAX_STABILITY);
			break;
			
		case eCENTER_STATE.DESTROYED:
			// Only the first frame in DESTROYED starts the slow-motion coroutine, because
			// lastTickState matches afterwards.
			if (stateChanged)
				StartCoroutine(TimeLag());

			// exile quickly
			if (stability != 0f)
			{
				// Stability drains at 500 per second, so a full core empties in 0.2 seconds.
				stability -= Time.deltaTime * 5.0f * MAX_STABILITY;

				if (stability < 0f)
					stability = 0f;
			}
			break;
			
		case eCENTER_STATE.RESET:
			if (stability != 0f)
			{
				stability -= Time.deltaTime * 5.0f * MAX_STABILITY;
				if (stability < 0f)
					stability = 0f;
			}
			break;

		// Stability refills at 175 per second, so from 0 it is full after about 0.57 seconds and
		// the state switches itself to STABLE.
		case eCENTER_STATE.RECOVERY:
			// force to recovery
			stability += Time.deltaTime * 1.75f * MAX_STABILITY;

			if (MAX_STABILITY <= stability)
			{
				stability = MAX_STABILITY;
				state = eCENTER_STATE.STABLE;
				// Returning here leaves lastTickState at RECOVERY for one more frame, and the
				// STABLE case ignores that change.
				return;
			}
			break;
		}

		lastTickState = state;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		ProjectileBehaviour projectile = other.GetComponentInParent<ProjectileBehaviour>();
		if (projectile)
		{
			// A projectile whose Hitten is already set is skipped.
			if (projectile.Hitten)
				return;

			// play hit sound
			float power = 0.3f + (0.7f * Mathf.Clamp(projectile.UnitData.Damage / 20f, 0f, 1f));
			// Power ranges from 0.3 to 1.0. Damage 10 gives 0.3 + 0.7 × 0.5 = 0.65, and damage of
			// 20 or more gives 1.0.
			Singleton<SoundManager>.Instance.PlayEffect(eRESERVED_SOUND.HIT, power);
			
			// apply power
            PushTheCore((transformCached.position - other.transform.position).normalized * projectile.UnitData.Damage * 0.25f);
			
			// collide
            projectile.EnterTheCoreResult();

            // create position object
            this.CreateCollisionEffect(other.transform.position);
		}
	}

    void CreateCollisionEffect(Vector3 colPosition)
    {
        // ObjectPoolManager grows a pool rather than returning null, so null arises only when no
        // COLLISION_EFFECT pool is listed.
        GameObject dummy = null;

        // find an avaliable dummy
        if ((dummy = Singleton<ObjectPoolManager>.Instance.GetObject(eOBJECT_TYPE.COLLISION_EFFECT)) == null)
        // can't find it.
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Getting unit failed! [" + eOBJECT_TYPE.COLLISION_EFFECT + "]");
            return;
        }

        // initialize the target
        dummy.transform.position = Vector3.MoveTowards(transformCached.position, colPosition, 1.05f);
        // The effect is positioned before it is activated. It is placed 1.05 units from the core
        // toward the hit point, or at the point itself if that is nearer.
        dummy.SetActive(true);
    }

	IEnumerator TimeLag()
	{
		// The time scale drops by 15 per second to exactly 0.085, and the clamp makes the equality
		// test end the loop.
		while (Singleton<GameManager>.Instance.TimeScale != 0.085f)
		{
			Singleton<GameManager>.Instance.TimeScale -= Time.deltaTime * 15f;

			if (Singleton<GameManager>.Instance.TimeScale < 0.085f)
				Singleton<GameManager>.Instance.TimeScale = 0.085f;

			yield return null;
		}

		// The wait is multiplied by the current scale: 0.35 × 0.085 ≈ 0.03 seconds as
		// WaitForSeconds counts it.
		yield return new WaitForSeconds(0.35f * Singleton<GameManager>.Instance.TimeScale);
		
		while (Singleton<GameManager>.Instance.TimeScale != 1f)
		{
			// The step is proportional to the scale itself, so the return to 1 starts slowly and
			// speeds up.
			Singleton<GameManager>.Instance.TimeScale += Time.deltaTime * 20f * Singleton<GameManager>.Instance.TimeScale;
			
			if (1f < Singleton<GameManager>.Instance.TimeScale)
				Singleton<GameManager>.Instance.TimeScale = 1f;

			yield return null;
		}

		coreExplosion.Play();

		yield return new WaitForSeconds(0.75f);

		// Bye the Center
		if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.OVER)
			MoveToBottom();
	}
	
	

	/*
	 *	Methods
	 */

	public void Damage(float value)
	{
		// Anything other than STABLE makes this return, so a destroyed, resetting or recovering
		// core takes no further damage.
		if (state != eCENTER_STATE.STABLE)
			return;
		
		stability -= value;
		stability = Mathf.Clamp(stability, 0f, MAX_STABILITY);
		
		// Destruction fires once, because after it the state is no longer STABLE and later calls
		// return early.
		if (stability == 0f)
			DestroyCenter();
	}

	public void Heal(float value)
	{
		if (state != eCENTER_STATE.STABLE)
			return;
		
		stability += value;
		stability = Mathf.Clamp(stability, 0f, MAX_STABILITY);
	}

	/// <summary>
	/// This re-applies the spring origin for the current phase, for use after the camera size
	/// changes.
	/// </summary>
	public void RealignSpring()
	{
		if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.TUTORIAL || Singleton<UIManager>.Instance.Phase == eUI_PHASE.PLAY || Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			MoveToCenter();
		else if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.HOME || Singleton<UIManager>.Instance.Phase == eUI_PHASE.OVER)
			MoveToBottom();
	}
	
	/// <summary>
	/// The centre uses the square of the camera size over 10 and the bottom uses it unsquared. At
	/// size 5 the centre gets centerPosition × 0.25, and the default bottom gives -3 × 0.5 = -1.5.
	/// </summary>
	public void MoveToCenter()
	{
		float sizeMultiplier = Singleton<GameManager>.Instance.BackgroundCamera.orthographicSize * 0.1f;
		spring.Origin = new Vector3(0f, centerPosition * Mathf.Pow(sizeMultiplier, 2f), 0f);
	}

	public void MoveToBottom()
	{
		float sizeMultiplier = Singleton<GameManager>.Instance.BackgroundCamera.orthographicSize * 0.1f;
		spring.Origin = new Vector3(0f, bottomPosition * Mathf.Pow(sizeMultiplier, 1f), 0f);
	}

	void UpdateTransform()
	{
		// Scale eases toward stability/100 at rate 10 per second, so a stability of 50 heads for
		// half size.
		core.localScale = Vector2.Lerp(core.localScale, Vector2.one * stability * 0.01f, Time.deltaTime * 10f);
	}

	public void PushTheCore(Vector3 force)
	{
		spring.AddForce(force);
	}

	public void ResetCenter()
	{
		// RESET drains stability as DESTROYED does, but it starts no slow motion or explosion.
		state = eCENTER_STATE.RESET;
	}

	public void DestroyCenter()
	{
		Singleton<SoundManager>.Instance.Play(eRESERVED_SOUND.EXPLOSION, eSOUND_CHANNEL.FIXED_EXPLOSION, false);
		state = eCENTER_STATE.DESTROYED;
	}

	public void RecoverCenter()
	{
		state = eCENTER_STATE.RECOVERY;
	}
}
