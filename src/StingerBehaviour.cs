/*
 * Drives a stinger projectile that first circles the game center at a fixed radius and then
 * spirals inward. Initialize derives the starting orbit angle from the spawn position, resets the
 * timer and collapses the visible part to zero scale. Each Update runs the base update and then,
 * unless paused, ModeControl. In ORBIT, ModeControl grows the activated part toward OrbitScale
 * over ModeInterval and then switches to OFFENSE. In OFFENSE, speed eases toward the unit speed
 * and the part grows to OffenseScale. TraceBehaviour puts the unit on its orbit and shrinks the
 * radius only in OFFENSE. DestroyingBehaviour slows the unit, drifts it sideways and away, and
 * spins it.
 */
using UnityEngine;

public class StingerBehaviour : ProjectileBehaviour
{
    private enum eSTINGER_MODE
    {
        ORBIT,
        OFFENSE
    }

    [SerializeField]
    private eSTINGER_MODE mode;

    [HideInInspector][SerializeField] protected StingerData stingerData;
    public StingerData StingerData { get { return stingerData; } set { stingerData = value; } }

    private float pastTime;
    private float currentAngle;
    private float currentDistanceFromTarget;

    protected override void Initialize()
    {
        base.Initialize();

        mode = eSTINGER_MODE.ORBIT;

        pastTime = 0;

        // Measured from the +x axis, as TraceBehaviour places with cos on x.
        float x = transformCached.position.x - targetTransform.position.x;
        float y = transformCached.position.y - targetTransform.position.y;
        currentAngle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;

        // The radius starts at the configured starting distance, not the measured offset, so the
        // TraceBehaviour call below snaps the unit onto that circle.
        currentDistanceFromTarget = unitData.StartingDistance;
        ActivatedPart.localScale = Vector2.zero;
        
        TraceBehaviour();
    }

    protected override void Update()
    {
        base.Update();

        if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
            return;

        ModeControl();
    }

    private void ModeControl()
    {
        switch (mode)
        {
            case eSTINGER_MODE.ORBIT:
                // pastTime is reset on the switch, so the OFFENSE scale animation starts from zero
                // progress.
                if (stingerData.ModeInterval <= pastTime)
                {
                    mode = eSTINGER_MODE.OFFENSE;
                    pastTime = 0;
                }
                else
                {
                    // Progress runs 0..1 over ModeInterval; a ModeInterval of zero switches mode
                    // above before any division.
                    ActivatedPart.ScaleCubicEasingOut
                    ( 
                        Vector3.zero,
                        stingerData.OrbitScale,
                        pastTime / stingerData.ModeInterval
                    );
                }
                break;

            case eSTINGER_MODE.OFFENSE:
                currentSpeed = Mathf.Lerp(currentSpeed, unitData.Speed, Time.deltaTime * 5);

                // pastTime * 2 makes the offense growth progress reach 1 after half a second.
                ActivatedPart.ScaleCubicEasingOut
                (
                    stingerData.OrbitScale,
                    stingerData.OffenseScale,
                    pastTime * 2
                );
                break;
        }

        pastTime += Time.deltaTime;
    }

    protected override void TraceBehaviour()
    {
        float angle = currentAngle * Mathf.Deg2Rad;

        transformCached.position = new Vector2
        (
            currentDistanceFromTarget * Mathf.Cos(angle) + targetTransform.position.x, 
            currentDistanceFromTarget * Mathf.Sin(angle) + targetTransform.position.y
        );

        // The angle advances after placement, so the position set in this call uses the previous
        // angle.
        currentAngle += stingerData.OrbitSpeed * Time.deltaTime;


        Vector3 direction = (targetTransform.position - transformCached.position).normalized;

        switch (mode)
        {
            case eSTINGER_MODE.ORBIT:
                break;

            case eSTINGER_MODE.OFFENSE:
                currentDistanceFromTarget -= currentSpeed * Time.deltaTime;
                break;
        }

        float zEulerAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        
        transformCached.rotation = Quaternion.Euler(0, 0, zEulerAngle);
    }

    protected override void DestroyingBehaviour()
    {
        currentSpeed = Mathf.Lerp(currentSpeed, 0, Time.deltaTime * 1.75f);

        Vector3 direction = (targetTransform.position - transformCached.position).normalized;
        
        // Crossing the direction with forward gives a vector perpendicular to it in the XY plane,
        // which drives the sideways drift.
        Vector3 moveLeftVector = Vector3.Cross(direction, Vector3.forward);
        
        transformCached.position -= moveLeftVector * orthogonalDirectionSpeed * 2 * Time.deltaTime;
        transformCached.position -= direction * currentSpeed * 0.15f * Time.deltaTime;

        float zRotation = transformCached.eulerAngles.z + orthogonalDirectionSpeed * 720 * Time.deltaTime;
        transformCached.eulerAngles = new Vector3(0, 0, zRotation);
    }
}
