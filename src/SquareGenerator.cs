/*
 * Spawns square projectiles from the pool at positions chosen by ProjectileGenerator, attaching
 * unit data and square data before activation.
 */
using UnityEngine;

public class SquareGenerator : ProjectileGenerator
{
    [SerializeField]
    protected SquareData squareData;

    protected override void CreateProjectile(Vector3 position)
    {
        GameObject gameObject = Singleton<ObjectPoolManager>.Instance.GetObject(unitObjectType);

        if (!gameObject)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Getting unit failed! [" + unitObjectType + "]");
            return;
        }

        SquareBehaviour projectileBehaviour = gameObject.GetComponent<SquareBehaviour>();

        // A pooled object without a SquareBehaviour is reported as a warning and is not activated
        // or positioned.
        if (!projectileBehaviour)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Generated unit is not a square! [" + unitObjectType + "]");
            return;
        }

        projectileBehaviour.UnitData = unitData;
        projectileBehaviour.SquareData = squareData;

        projectileBehaviour.transform.position = position;

        gameObject.SetActive(true);
    }
}
