/*
 * Drives an arrow projectile that homes on its target while switching between a slow, stretched
 * kite mode and a full-speed offense mode, then drifts sideways and spins while it is being
 * destroyed. TraceBehaviour moves and faces the arrow each frame and then calls ModeControl, which
 * shares pastTime with Initialize to time the mode switches.
 */
using UnityEngine;

public class ArrowBehaviour : ProjectileBehaviour
{
	//Enum.
	enum eARROW_MODE
	{
		KITE,
		OFFENSE,
	}


	[SerializeField] private eARROW_MODE mode;
	[HideInInspector]
	[SerializeField] private ArrowData arrowData;

	private float pastTime;


	public ArrowData ArrowData				{get{return this.arrowData; }set{this.arrowData = value;}}


	protected override void Initialize()
	{
		base.Initialize();

		this.mode = eARROW_MODE.KITE;
		// The random start of up to one second shortens the first kite phase, so arrows spawned
		// together switch modes at different moments.
		this.pastTime = UnityEngine.Random.Range(0.0f, 1.0f);
	}


	private void ModeControl()
	{
		//Speed is changed here.
		switch(this.mode)
		{
		case eARROW_MODE.KITE:
			// With the default ModeInterval of 1.0, each mode lasts just over a second before
			// pastTime resets and the other mode begins.
			if(this.arrowData.ModeInterval < this.pastTime)
			{
				this.mode = eARROW_MODE.OFFENSE;
				this.pastTime = 0.0f;
			}
			else
			{
				// The speed eases toward its target instead of jumping; with the default factor
				// 0.25 and a unit speed of 8, the target is 2.
				currentSpeed = Mathf.Lerp(currentSpeed, this.unitData.Speed * this.arrowData.KiteSpeedFactor, Time.deltaTime * 5.0f);
				// The easing progress is pastTime*1.5, so at 0.4 s it is 0.6 and it reaches 1
				// after about 0.67 s.
				this.ActivatedPart.ScaleCubicEasingOut(this.arrowData.OffenseScale, this.arrowData.KiteScale, pastTime * 1.5f);
			}
			break;

		case eARROW_MODE.OFFENSE:
			if(this.arrowData.ModeInterval < this.pastTime)
			{
				this.mode = eARROW_MODE.KITE;
				this.pastTime = 0.0f;
			}
			else
			{
				currentSpeed = Mathf.Lerp(currentSpeed, this.unitData.Speed, Time.deltaTime * 5.0f);
				this.ActivatedPart.ScaleCubicEasingOut(this.arrowData.KiteScale, this.arrowData.OffenseScale, pastTime * 1.5f);
			}
			break;
		}

		//Count past time.
		this.pastTime += Time.deltaTime;
	}


	protected override void TraceBehaviour()
	{
		Vector3 direction = (this.targetTransform.position - transformCached.position).normalized;

		//Position.
		this.transformCached.position += direction * this.currentSpeed * Time.deltaTime;

		//Rotate.
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		this.transformCached.rotation = Quaternion.Euler(0.0f, 0.0f, angle);

		ModeControl();
	}


	//Protected.
	protected override void DestroyingBehaviour()
	{
		//Speed is reduced.
		this.currentSpeed = Mathf.Lerp(this.currentSpeed, 0.0f, Time.deltaTime * 1.75f);

		//Move Perpendicular to the direction of movement.
		Vector3 direction = (targetTransform.position - transformCached.position).normalized;
		// Crossing with the forward axis gives a vector at right angles to the aim direction in
		// the XY plane.
		Vector3 spinDirection = Vector3.Cross(direction, Vector3.forward);

		//Position.
		this.transformCached.position -= spinDirection * this.orthogonalDirectionSpeed * 2.0f * Time.deltaTime;
		// Subtracting the aim direction moves the arrow away from the target as its speed decays.
		this.transformCached.position -= direction * this.currentSpeed * Time.deltaTime;

		//Rotate.
		float angleZ = this.transformCached.eulerAngles.z + this.orthogonalDirectionSpeed * 720.0f * Time.deltaTime;

		this.transformCached.eulerAngles = new Vector3(0.0f, 0.0f, angleZ);
	}
}
