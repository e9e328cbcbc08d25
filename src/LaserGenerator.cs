/*
 * Spawns one laser unit from the object pool each time the generator begins, copying unit and
 * laser data onto it before activation; ending does nothing.
 */
using UnityEngine;

public class LaserGenerator : UnitGenerator
{
    [SerializeField]
    protected LaserData laserData;

    protected override void BeginGenerator()
    {
        GenerateUnit();
    }

    protected override void EndGenerator()
    {
    }

    protected override void GenerateUnit()
    {
        GameObject gameObject = Singleton<ObjectPoolManager>.Instance.GetObject(unitObjectType);

        if (!gameObject)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Getting unit failed! ["+ unitObjectType +"]");
            return;
        }
        
        LaserBehaviour projectileBehaviour = gameObject.GetComponent<LaserBehaviour>();

        if (!projectileBehaviour)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Generated unit is not a laser! [" + unitObjectType + "]");
            return;
        }

        // Unlike projectile generators, no position is assigned here, so placement is left to the
        // pooled object or its behaviour.
        projectileBehaviour.UnitData = unitData;
        projectileBehaviour.LaserData = laserData;

        gameObject.SetActive(true);
    }
}
