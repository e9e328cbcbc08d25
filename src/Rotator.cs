/*
 * Turns the object about its z axis from touch drags around the screen centre, or rotates it
 * slowly by itself when no touch is active and the game is neither in play nor in the tutorial.
 * Touch or idle input builds up a target offset, accRotation, from the angle captured at touch
 * start. Each frame the current angle eases toward that target, with the step capped at maximumDPS
 * degrees per second. ExternalSpeed exposes a scaled rate of that capped step.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    private float accRotation = 0.0f;
    private float firstAngle = 0.0f;
    private float lastestAngle = 0.0f;
    private float coreSpeed = 0.0f;
    private float rotationAngleDelta = 0.0f;
    [SerializeField]
    private float externalSpeed = 0.0f;

    [SerializeField]
    private float rotationSpeed = 1.0f;
    [SerializeField]
    private float sensibility = 1.0f;
    [SerializeField]
    private float maximumDPS = 270.0f;
    private Vector3 lastestMousePosition = Vector3.zero;
    private Transform thisTransformCached = null;

    public float MaximumDPS { get { return maximumDPS; } set { maximumDPS = value; } }
    public float ExternalSpeed { get { return externalSpeed; } }

    private void Awake()
    {
        thisTransformCached = transform;
    }

    private void Update()
    {
        if (eUI_PHASE.PAUSE == Singleton<UIManager>.Instance.Phase)
        {
            return;
        }
        UpdateRotation();
    }

    private void UpdateRotation()
    {
        if (0 < Input.touchCount)
        {
            if (TouchPhase.Began == Input.touches[0].phase)
            {
                // A new touch rebases on the current angle and clears the accumulated offset, so
                // the object does not jump back toward an earlier target.
                firstAngle = thisTransformCached.eulerAngles.z;
                lastestAngle = firstAngle;
                coreSpeed = 0;
                accRotation = 0;
                lastestMousePosition = Input.touches[0].position;
            }

            coreSpeed = GetVelocity(Input.touches[0].position, lastestMousePosition);
            accRotation += coreSpeed;
            lastestMousePosition = Input.touches[0].position;
        }
        else if(Singleton<GameManager>.Instance.State != eGAME_STATE.PLAY && Singleton<GameManager>.Instance.State != eGAME_STATE.TUTORIAL)
        {
            // With no touch, the target drifts by -60 degrees per second.
            coreSpeed = -60f * Time.deltaTime;
            accRotation += coreSpeed;
        }

        // This keeps the target within one turn of the current angle. If firstAngle is 0,
        // lastestAngle is 10 and accRotation is 400, the gap of 390 resets accRotation to 370, one
        // turn ahead in coreSpeed's direction.
        if (360.0f < Mathf.Abs(firstAngle + accRotation - lastestAngle))
        {
            accRotation = lastestAngle + (0 < coreSpeed ? 360f : -360f) - firstAngle;
        }

        var targetAngle = firstAngle + accRotation;
        targetAngle = Mathf.Lerp(lastestAngle, targetAngle, Time.deltaTime * sensibility);
        rotationAngleDelta = lastestAngle - targetAngle;
        // Limits the step to maximumDPS times deltaTime: at 270 and a deltaTime of 0.02 that is
        // 5.4 degrees per frame.
        rotationAngleDelta = Mathf.Clamp(rotationAngleDelta, -maximumDPS * Time.deltaTime, maximumDPS * Time.deltaTime);
        externalSpeed = Time.deltaTime == 0.0f ? 0.0f : (rotationAngleDelta / Time.deltaTime * 0.00278f);

        // rotationAngleDelta is current minus target, so subtracting it moves the angle toward the
        // target.
        lastestAngle -= rotationAngleDelta;
        thisTransformCached.eulerAngles = new Vector3(0f, 0f, lastestAngle);
    }

    private float GetVelocity(Vector3 currentPos, Vector3 latestPos)
    {
        Vector2 delta = currentPos - latestPos;
        float velocity = 0.0f;

        // The sign for each quadrant makes a counterclockwise drag around the screen centre
        // positive everywhere. In the lower right, moving up (dy > 0) gives delta.x + delta.y > 0.
        // In the upper left, moving left and down gives -dx - dy > 0.
        if ((Screen.width * 0.5f) < currentPos.x)
        {
            if ((Screen.height * 0.5f) < currentPos.y)
            {
                velocity = -delta.x + delta.y;
            }
            else
            {
                velocity = delta.x + delta.y;
            }
        }
        else
        {
            if ((Screen.height * 0.5f) < currentPos.y)
            {
                velocity = -delta.x - delta.y;
            }
            else
            {
                velocity = delta.x - delta.y;
            }
        }

        // Dividing by screen height makes a drag's effect independent of resolution: a 20-pixel
        // drag on a 1000-pixel-tall screen gives 0.02 times rotationSpeed.
        return (velocity / Screen.height) * rotationSpeed;
    }
}
