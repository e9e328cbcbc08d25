/*
 * Shrinks the activated part from its scale at the moment of destruction down to zero with a cubic
 * ease-in over destroyingTime, then deactivates the game object.
 */
using UnityEngine;

/// <summary>
/// 가운데 동그라미를 때렸을 때에 작아져서 사라짐
/// </summary>
public class ShrinkDestroyer : UnitDestroyer
{
    [SerializeField]
    private Vector2 initialScale = Vector2.one;
    Vector2 startScale = Vector2.one;

    protected override void Initialize()
    {
        base.Initialize();
        state = eDESTROY_STATE.NORMAL;
        // Resets the scale so a reused object starts from initialScale rather than from the
        // shrunken size.
        projectileBehaviour.ActivatedPart.localScale = initialScale;
    }

    protected override void StateControl()
    {
        switch (state)
        {
            case eDESTROY_STATE.NORMAL:
                break;
            case eDESTROY_STATE.DESTROYING:

                if (pastTime > destroyingTime)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    // Progress runs from 0 to 1: with a destroyingTime of 0.5 and a pastTime of
                    // 0.25 the easing is half done.
                    EasingExtension.ScaleCubicEasingIn(projectileBehaviour.ActivatedPart, startScale, Vector3.zero, (pastTime) / (destroyingTime));
                    pastTime += Time.deltaTime;
                }
                break;
            default:
                break;
        }
    }

    protected override void DestroyProcess()
    {
        // Capturing the current scale lets the shrink start from whatever size the part has when
        // hit.
        startScale = projectileBehaviour.ActivatedPart.localScale;
        pastTime = 0.0f;
        state = eDESTROY_STATE.DESTROYING;
    }
}
