/*
 * Base class for components that tear a unit down when specific triggers occur. Destroy, EnterCore
 * and PhaseEnd each run DestroyProcess once if their trigger appears in the types array, and do
 * nothing otherwise. UnitBehaviour calls the first two when a unit is blocked or reaches the core.
 * Each frame, unless paused, subclasses advance their own state through StateControl; pastTime is
 * reset on every enable.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileBehaviour))]
public abstract class UnitDestroyer : MonoBehaviour
{
    protected enum eDESTROY_STATE
    {
        NORMAL,
        DESTROYING,
    }

    [RangeAttribute(0.01f, 10)]
    [SerializeField]
    protected float destroyingTime = 1;
    [SerializeField]
    protected eDESTROYER_TYPE[] types;
    [SerializeField]
    protected eDESTROY_STATE state;

    protected float pastTime;

    protected ProjectileBehaviour projectileBehaviour;

    protected virtual void Awake()
    {
        projectileBehaviour = GetComponent<ProjectileBehaviour>();
    }

    protected virtual void OnEnable()
    {
        Initialize();
    }

    protected virtual void Initialize()
    {
        pastTime = 0;
    }

    protected virtual void Update()
    {
        if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
            return;

        StateControl();
    }

    protected abstract void StateControl();
    protected abstract void DestroyProcess();

    public void Destroy()
    {
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == eDESTROYER_TYPE.DESTROY)
            {
                DestroyProcess();
                // The break keeps duplicate entries in types from running DestroyProcess more than
                // once per call.
                break;
            }
        }
    }

    public void EnterCore()
    {
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == eDESTROYER_TYPE.ENTERCORE)
            {
                DestroyProcess();
                break;
            }
        }
    }

    public void PhaseEnd()
    {
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == eDESTROYER_TYPE.ENDPHASE)
            {
                DestroyProcess();
                break;
            }
        }
    }
}
