/*
 * A spinning projectile that slides sideways toward its target and, when the protector blocks it,
 * bursts into dust units taken from the object pool. Each fragment's offset and size come from two
 * parallel inspector arrays. Its launch speed depends on which quarter of the square it sits in
 * relative to the target direction, as classified by GetExplosionForce. SquareData carries the
 * spin rate and the UnitData given to every fragment.
 */
using UnityEngine;

[System.Serializable]
public class SquareData {
	[SerializeField]
	private UnitData dustData;

	[SerializeField]
	private float selfRotatingSpeed = 360f;

	//INTERFACE
	public float SelfRotatingSpeed	{
		get	{	return selfRotatingSpeed;	}
	}
	public UnitData DustData	{
		get	{	return dustData;	}
		set	{	dustData = value;	}
	}
}
public class SquareBehaviour : ProjectileBehaviour {	
	[SerializeField]	[HideInInspector]
	protected SquareData squareData;	

	/// <summary>
	/// Local offsets of the fragments; compositionSize is read with the same index, so it needs at
	/// least as many entries.
	/// </summary>
	[SerializeField]
	private Vector2[] compositionLocation;
	[SerializeField]
	private Vector2[] compositionSize;

	[SerializeField]	[Range(0.5f, 2f)]
	private float explosionPower = 1f;

	#region Structure
	public SquareData SquareData {
		get {
			return squareData;
		}
		set {
			squareData = value;
		}
	}
	#endregion
	#region Main Method	
	protected override void Initialize()
	{
		base.Initialize();
		transformCached.localScale = Vector2.one;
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
		currentSpeed = Mathf.Lerp(currentSpeed, unitData.Speed, Time.deltaTime * 3f);
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);
		
		// A constant 3 units per second sideways, independent of speed.
		transformCached.position -= crossVector * 3f * Time.deltaTime;		
		transformCached.position += targetVelocity * currentSpeed * Time.deltaTime;		
	}
	
	protected override void DestroyingBehaviour ()
	{
		currentSpeed = Mathf.Lerp(currentSpeed, 0f, Time.deltaTime * 1.75f);		
		
		Vector3 targetVelocity = (targetTransform.position - transformCached.position).normalized;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);
		
		transformCached.position -= crossVector * 3f * Time.deltaTime;
		// Backs away at half the decaying speed.
		transformCached.position -= targetVelocity * 0.5f * currentSpeed * Time.deltaTime;
	}

	public override void ProtectedResult ()
	{
		base.ProtectedResult ();

		// The base handling runs first, so the sound and stored speeds are in place before the
		// fragments spawn at the current transform.
		CreateDustUnits();
	}
	
	private void CreateDustUnits()
	{
		for( int i = 0 ; i < compositionLocation.Length ; ++ i )	// Creating as the size of array
		{
			// A null result stops the loop, so any remaining fragments are not created.
			GameObject dustObject = Singleton<ObjectPoolManager>.Instance.GetObject(eOBJECT_TYPE.DUST_UNIT);
			if( null == dustObject ){
				return;
			}
			DustBehaviour dustBehaviour = dustObject.GetComponent<DustBehaviour>();
			if( null== dustBehaviour ){
				Singleton<UIDebugLabel>.Instance.LogWarning("Gained unit is not a dust! [" + eOBJECT_TYPE.DUST_UNIT + "]");
				return;
			}
			dustBehaviour.UnitData = squareData.DustData;
			// TransformPoint applies the square's position, rotation and scale to the local
			// offset.
			dustBehaviour.transform.position = transformCached.TransformPoint(compositionLocation[i]);
			dustBehaviour.transform.rotation = transformCached.rotation;
			dustObject.SetActive(true);

			// Sizes the dust's visible part rather than its root, whose scale DustBehaviour resets
			// to one.
			dustBehaviour.ActivatedPart.localScale = compositionSize[i];

			// The fragment's offset from the square's center decides its explosion quarter.
			Vector2 explosionAmount = GetExplosionForce(dustBehaviour.transform.position - base.transform.position);
			float forwardSpeed = UnityEngine.Random.Range(2f, 2.5f) * explosionAmount.x * explosionPower;
			// Negative, so the fragment first flies away from the target; for example, square
			// speed 2, x 1, random 2.2 and power 1 give -4.4.
			dustBehaviour.CurrentSpeed = -unitData.Speed * forwardSpeed;
			float orthogonalSpeed = explosionAmount.y * UnityEngine.Random.Range(0.2f, 1f) * explosionPower;
			// Sideways speed is 1.5 times the protector rotation speed plus a random push of up to
			// y times power.
			dustBehaviour.OrthogonalDirectionSpeed = Singleton<GameManager>.Instance.Protector.Rotator.ExternalSpeed * 1.5f + orthogonalSpeed;
		}
	}
	
	private Vector2 GetExplosionForce(Vector3 relativePositionFromEpicenter)
	{
		Vector3 targetVelocity = targetTransform.position - transformCached.position;
		Vector3 crossVector = Vector3.Cross(targetVelocity, Vector3.forward);

		
		// A positive dot means the fragment lies on the target side. Front fragments get 0.65 away
		// and 0.5 sideways; rear fragments get 1 and 0.25. The sideways sign is opposite to the
		// side of the cross vector.
		if( 0 < Vector3.Dot(targetVelocity, relativePositionFromEpicenter) )
		{
			if( 0 < Vector3.Dot(crossVector, relativePositionFromEpicenter) )
			{
				return new Vector2(0.65f, -0.5f);				
			}else
			{
				return new Vector2(0.65f, 0.5f);				
			}
		}else
		{
			if( 0 < Vector3.Dot(crossVector, relativePositionFromEpicenter) )
			{
				return new Vector2(1f, -0.25f);
			}else
			{
				return new Vector2(1f, 0.25f);
			}
		}
	}
	
	private void RotateObject()
	{
		// The same spin formula as CrossBehaviour, but the base rate comes from SquareData.
		transformCached.eulerAngles += Vector3.forward * Time.deltaTime * ( squareData.SelfRotatingSpeed + OrthogonalDirectionSpeed * 2f * 360f );
	}
	#endregion
}
