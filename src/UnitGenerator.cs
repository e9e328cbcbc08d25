/*
 * Base class for unit spawners, holding the pooled object type and the unit data; disabling a
 * spawner cancels any pending Invoke calls.
 */
using UnityEngine;

public abstract class UnitGenerator : MonoBehaviour
{
    [SerializeField]
    protected eOBJECT_TYPE unitObjectType = eOBJECT_TYPE.INVALID;

    [SerializeField]
    protected UnitData unitData;

    protected abstract void GenerateUnit();
    protected abstract void BeginGenerator();
    protected abstract void EndGenerator();

    protected virtual void OnDisable()
    {
        CancelInvoke();
    }
}
