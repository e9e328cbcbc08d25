/*
 * Base class for units that approach the game center, holding their state, unit data and
 * destroyers. Awake caches the unit's own transform and takes the center's transform as the
 * target. Every enable resets the state to IDLENESS and runs the subclass's Initialize.
 * ProtectedResult and EnterTheCoreResult settle how the unit ends: they change the score or the
 * center's health according to the unit type, then notify each destroyer.
 */
using UnityEngine;

public abstract class UnitBehaviour : MonoBehaviour
{

    [SerializeField]
    protected eUNIT_STATE state;
    public eUNIT_STATE State 
    { 
        get { return state; }
        set { state = value; }
    }

    [SerializeField][HideInInspector]
    protected UnitData unitData;
    public UnitData UnitData 
    { 
        get { return unitData; }
        set { unitData = value; } 
    }

    [SerializeField]
    protected UnitDestroyer[] destroyer;

    protected Transform transformCached;
    protected Transform targetTransform;

    protected virtual void Awake()
    {
        transformCached = transform;
        targetTransform = Singleton<GameManager>.Instance.Center.transform;
    }

    protected virtual void OnEnable()
    {
        state = eUNIT_STATE.IDLENESS;
        Initialize();
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected abstract void Initialize();

    protected abstract void StateControl();

    /// <summary>
    /// 유닛이 보호구에 파괴되는 처리
    /// </summary>
    public virtual void ProtectedResult()
    {
        // A unit that already reached the core is not also counted as blocked; only negative units
        // give score when blocked.
        if (state == eUNIT_STATE.ENTERCORE)
            return;

        if (unitData.Type == eUNIT_TYPE.NEGATIVE)
            Singleton<GameManager>.Instance.AddScore(unitData.Score);

        state = eUNIT_STATE.DESTROYED;

        for (int i = 0; i < destroyer.Length; i++)
            destroyer[i].Destroy();
    }

    /// <summary>
    /// 유닛이 코어에 도달했을 때 처리
    /// </summary>
    public virtual void EnterTheCoreResult()
    {
        // A destroyed unit cannot also hit the core. Negative units damage the center; positive
        // units heal it and give score.
        if (state == eUNIT_STATE.DESTROYED)
            return;

        if (unitData.Type == eUNIT_TYPE.NEGATIVE)
            Singleton<GameManager>.Instance.Center.Damage(unitData.Damage);
        else if (unitData.Type == eUNIT_TYPE.POSITIVE)
        {
            Singleton<GameManager>.Instance.Center.Heal(unitData.Healing);
            Singleton<GameManager>.Instance.AddScore(unitData.Score);
        }

        state = eUNIT_STATE.ENTERCORE;

        for (int i = 0; i < destroyer.Length; i++)
            destroyer[i].EnterCore();
    }
}
