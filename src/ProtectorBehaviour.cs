/*
 * Drives a pair of protector pieces around a centre object. In STABLE it spreads the pieces apart
 * according to the rotator's speed and reacts to projectiles entering its trigger. In DESTROYED
 * and RESET it pulls the pieces back to the centre. From either state it returns to STABLE once
 * the GameManager's centre is STABLE again. Transitions are detected against lastTickState, so
 * each transition animation plays once. ChangeProtector swaps both pieces for new prefab
 * instances, keeping their transforms.
 */
using UnityEngine;

public class ProtectorBehaviour : MonoBehaviour
{
    [SerializeField] private ePROTECTOR_STATE state;
    [SerializeField] private Transform mainProtector;
    [SerializeField] private Transform subProtector;
    private float centrifugal;
    [SerializeField] private Rotator rotator;
    [SerializeField] private Transform centerTransformCached;
    [SerializeField] private float protectorDistanceRange = 0.75f;

    private Transform transformCached;
    private Animation animationCached;
    /// <summary>
    /// Starts as DESTROYED so a protector serialised as STABLE sees a change on its first tick and
    /// plays the rise animation.
    /// </summary>
    private ePROTECTOR_STATE lastTickState = ePROTECTOR_STATE.DESTROYED;

    public ePROTECTOR_STATE State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    public Rotator Rotator
    {
        get
        {
            return rotator;
        }
    }

    private void Awake()
    {
        animationCached = GetComponent<Animation>();
        transformCached = GetComponent<Transform>();
    }

    private void Update()
    {
        if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
        {
            return;
        }

        StateControl();
    }

    private void StateControl()
    {
        // True only on the first tick after state changed, whether it changed through the setter,
        // the public methods or a branch below.
        var changeState = !(lastTickState == state);

        switch (state)
        {
            case ePROTECTOR_STATE.STABLE:
                {
                    if (changeState)
                    {
                        animationCached.Play("protectorRise");
                    }

                    CentrifugalTransform();

                    if (Singleton<GameManager>.Instance.Center.State == eCENTER_STATE.DESTROYED)
                    {
                        state = ePROTECTOR_STATE.DESTROYED;
                        // Returning skips the lastTickState update, so the next tick still sees
                        // STABLE as the previous state and plays the collapse animation.
                        return;
                    }
                }
                break;
            case ePROTECTOR_STATE.DESTROYED:
                {
                    // Coming from RESET the pieces are already collapsing, so the collapse
                    // animation and the centrifugal reset are skipped.
                    if (changeState && lastTickState != ePROTECTOR_STATE.RESET)
                    {
                        centrifugal = 0f;
                        animationCached.Play("protectorCollapse");
                    }

                    DestroyTransform();

                    if (Singleton<GameManager>.Instance.Center.State == eCENTER_STATE.STABLE)
                    {
                        state = ePROTECTOR_STATE.STABLE;
                        // As above, returning early lets the next tick detect the change and play
                        // the rise animation.
                        return;
                    }
                }
                break;
            case ePROTECTOR_STATE.RESET:
                {
                    // Coming from DESTROYED the reset animation is skipped for the same reason.
                    if (changeState && lastTickState != ePROTECTOR_STATE.DESTROYED)
                    {
                        centrifugal = 0;
                        animationCached.Play("protectorReset");
                    }

                    DestroyTransform();

                    if (Singleton<GameManager>.Instance.Center.State == eCENTER_STATE.STABLE)
                    {
                        state = ePROTECTOR_STATE.STABLE;
                        return;
                    }
                }
                break;
        }

        lastTickState = state;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (state != ePROTECTOR_STATE.STABLE)
        {
            return;
        }

        var hittenProjectile = other.GetComponent<ProjectileBehaviour>();

        if (hittenProjectile)
        {
            // A projectile already marked Hitten is ignored, so ProtectedResult runs at most once
            // per projectile from here.
            if (hittenProjectile.Hitten) return;
            else hittenProjectile.ProtectedResult();
        }
    }

    private void CentrifugalTransform()
    {
        var centrifugalSpeed = rotator.ExternalSpeed;

        // Squaring makes the spread independent of the spin direction. Speed 0.5 gives 0.25 and a
        // distance of 0.1875 with range 0.75, and speeds of magnitude 1 or more reach the full
        // range.
        centrifugal = Mathf.Abs(centrifugalSpeed * centrifugalSpeed);
        centrifugal = Mathf.Clamp(centrifugal, 0, 1);

        var distance = centrifugal * protectorDistanceRange;

        // The pieces sit on opposite diagonals, at (-d, d) and (d, -d). Lerp with deltaTime * 15
        // closes a fraction of the remaining gap each frame. The Vector2 target also sets the
        // local z to 0.
        mainProtector.localPosition = Vector2.Lerp(mainProtector.localPosition, new Vector2(-distance, distance), Time.deltaTime * 15);
        subProtector.localPosition = Vector2.Lerp(subProtector.localPosition, new Vector2(distance, -distance), Time.deltaTime * 15);

        // Follows the centre loosely at rate 3 while stable; collapsing uses faster rates of 20
        // and 12 below.
        transformCached.position = Vector3.Lerp(transformCached.position, centerTransformCached.position, Time.deltaTime * 3.0f);
    }

    private void DestroyTransform()
    {
        mainProtector.localPosition = Vector2.Lerp(mainProtector.localPosition, Vector2.zero, Time.deltaTime * 20.0f);
        subProtector.localPosition = Vector2.Lerp(subProtector.localPosition, Vector2.zero, Time.deltaTime * 20.0f);

        transformCached.position = Vector3.Lerp(transformCached.position, centerTransformCached.position, Time.deltaTime * 12.0f);
    }

    public void DestroyProtector()
    {
        state = ePROTECTOR_STATE.DESTROYED;
    }

    public void ResetProtector()
    {
        state = ePROTECTOR_STATE.RESET;
    }

    public void ChangeProtector(GameObject protectorPrefab, float maximumDPS)
    {
        GameObject main =
            (GameObject)Instantiate(protectorPrefab, Vector3.zero, Quaternion.identity);
        Transform mainTransform = main.transform;

        // The new pieces copy the parent and local transform of the old ones, so the old ones must
        // be read before they are destroyed.
        mainTransform.SetParent(mainProtector.parent);
        mainTransform.localPosition = mainProtector.localPosition;
        mainTransform.localRotation = mainProtector.localRotation;
        mainTransform.localScale = mainProtector.localScale;

        GameObject sub =
            (GameObject)Instantiate(protectorPrefab, Vector3.zero, Quaternion.identity);
        Transform subTransform = sub.transform;

        subTransform.SetParent(subProtector.parent);
        subTransform.localPosition = subProtector.localPosition;
        subTransform.localRotation = subProtector.localRotation;
        subTransform.localScale = subProtector.localScale;

        // DestroyImmediate removes the old pieces in the same frame the fields switch to the new
        // ones.
        DestroyImmediate(mainProtector.gameObject);
        DestroyImmediate(subProtector.gameObject);

        mainProtector = mainTransform;
        subProtector = subTransform;

        // Also sets the rotator's MaximumDPS, which can change the ExternalSpeed that drives the
        // spread.
        rotator.MaximumDPS = maximumDPS;
    }
}
