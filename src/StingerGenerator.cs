/*
 * Spawns stinger projectiles from the pool at positions chosen by ProjectileGenerator, giving each
 * the unit data and stinger data before activation.
 */
using UnityEngine;

public class StingerGenerator : ProjectileGenerator
{
    [SerializeField]
    protected StingerData stingerData;

    protected override void CreateProjectile(Vector3 position)
    {
        GameObject gameObject = Singleton<ObjectPoolManager>.Instance.GetObject(unitObjectType);

        if (!gameObject)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Getting unit failed! [" + unitObjectType + "]");
            return;
        }

        StingerBehaviour projectileBehaviour = gameObject.GetComponent<StingerBehaviour>();

        if (!projectileBehaviour)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Generated unit is not a stinger! [" + unitObjectType + "]");
            return;
        }

        projectileBehaviour.UnitData = unitData;
        // This must be set before SetActive. StingerBehaviour.Initialize calls TraceBehaviour,
        // which reads StingerData.OrbitSpeed.
        projectileBehaviour.StingerData = stingerData;

        projectileBehaviour.transform.position = position;

        gameObject.SetActive(true);
    }
}
