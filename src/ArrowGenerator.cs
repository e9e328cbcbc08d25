/*
 * Spawns arrow projectiles from the object pool at positions chosen by ProjectileGenerator, giving
 * each the generator's unit data and arrow data before activation.
 */
using UnityEngine;

public class ArrowGenerator : ProjectileGenerator
{
    [SerializeField]
    protected ArrowData arrowData;

    protected override void CreateProjectile(Vector3 position)
    {
        GameObject gameObject = Singleton<ObjectPoolManager>.Instance.GetObject(unitObjectType);

        if (!gameObject)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Getting unit failed! [" + unitObjectType + "]");
            return;
        }

        ArrowBehaviour projectileBehaviour = gameObject.GetComponent<ArrowBehaviour>();

        if (!projectileBehaviour)
        { 
            Singleton<UIDebugLabel>.Instance.LogWarning("Generated unit is not a arrow! [" + unitObjectType + "]");
            return;
        }

        // Both data sets are assigned before SetActive(true). Activating an inactive pooled object
        // runs OnEnable, which calls Initialize and reads these values.
        projectileBehaviour.UnitData = unitData;
        projectileBehaviour.ArrowData = arrowData;
        
        projectileBehaviour.transform.position = position;
        
        gameObject.SetActive(true);
    }
}
