/*
 * Spawns projectile units around the game center on a timer while switched on, using one of three
 * placement modes. Update accumulates time and skips while the UI is paused. It honours an
 * optional start delay and stop time, and calls GenerateUnit once the interval has elapsed.
 * GenerateUnit dispatches to random, spiral or evenly spread multiple placement. Each placement
 * turns an angle into a point at the unit data's starting distance from the center and passes it
 * to CreateProjectile, which subclasses override to attach their own data. BeginGenerator and
 * EndGenerator flip the on/off state and reset the elapsed time.
 */
using UnityEngine;

public class ProjectileGenerator : UnitGenerator
{
    [SerializeField]
    protected eGEN_MODE mode;

    [RangeAttribute(0.1f, 10)]
    [SerializeField]
    protected float interval = 1;

    /// <summary>
    /// Number of projectiles per MULTIPLE burst, spaced 360/multipleValue degrees apart; zero or
    /// less spawns none, and the loop never divides.
    /// </summary>
    [SerializeField]
    protected int multipleValue = 1;

    [SerializeField]
    protected float rotationSpeed = 180;

    [SerializeField]
    [RangeAttribute(0, 360)]
    protected float startDegree;
    /// <summary>
    /// Spiral angle in degrees. It is decreased every frame in SPIRAL mode, so a positive
    /// rotationSpeed turns clockwise.
    /// </summary>
    protected float currentDegree;

    [SerializeField]
    protected bool isRandomAngleStart;

    [SerializeField]
    private bool isTimeDelayed;
    [SerializeField]
    private float delayedTime;

    [SerializeField]
    private bool isTimeLimited;
    [SerializeField]
    private float limitTime;

    [SerializeField]
    protected ePROJECTILE_GENERATOR_STATE state = ePROJECTILE_GENERATOR_STATE.OFF;

    private float timePast;
    private float timePastAfterLastGeneration;
    
    
    /// <summary>
    /// Angle of the previous RANDOM or MULTIPLE spawn. The next spawn is offset from it, so in
    /// RANDOM mode consecutive spawns are always at least 30 degrees apart.
    /// </summary>
    private float lastGenerationDegree;
     
    
    protected virtual void OnEnable()
    {
        if (isRandomAngleStart)
            currentDegree = UnityEngine.Random.Range(0f, 360f);
        else
            currentDegree = startDegree;

        timePast = 0;
        // Starting at interval lets the first projectile appear one frame after generation begins,
        // because the strict comparison fails at equality and the counter then advances, instead
        // of waiting a full interval.
        timePastAfterLastGeneration = interval;


   }

    private void Update()
    {
        if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
            return;

        if (state == ePROJECTILE_GENERATOR_STATE.ON)
        {
            timePast += Time.deltaTime;
            // Example: with delayedTime 2 and limitTime 5, spawning happens only while timePast is
            // between 2 and 5 seconds. timePast keeps counting, so the limit is measured from
            // BeginGenerator or OnEnable, not from the end of the delay.
            if ((isTimeDelayed && timePast < delayedTime) ||
                (isTimeLimited && limitTime < timePast))
                return;
            
            if(mode == eGEN_MODE.SPIRAL)
                UpdateDegree();

            if (interval < timePastAfterLastGeneration)
            {
                GenerateUnit();
                timePastAfterLastGeneration = 0;
            }

            timePastAfterLastGeneration += Time.deltaTime;
        }
    }

    private void UpdateDegree()
    {
        currentDegree -= rotationSpeed * Time.deltaTime;
    }

    protected override void BeginGenerator()
    {
        state = ePROJECTILE_GENERATOR_STATE.ON;
        timePast = 0;
    }

    protected override void EndGenerator()
    {
        state = ePROJECTILE_GENERATOR_STATE.OFF;
        timePast = 0;
    }

    protected override void GenerateUnit()
    {
        switch (mode)
        {
            case eGEN_MODE.RANDOM:
                GenerateRandomly();
                break;
            case eGEN_MODE.SPIRAL:
                GenerateSpiral();
                break;
            case eGEN_MODE.MULTIPLE:
                GenerateMultiple();
                break;
        }
    }

    protected virtual void GenerateRandomly()
    {
        // Example: a previous angle of 100° gives a new angle between 130° and 430°. The angle is
        // never wrapped, which cos and sin tolerate.
        float angle = lastGenerationDegree + UnityEngine.Random.Range(30f,330f);
        float radian = angle * Mathf.Deg2Rad;
        
        Vector3 position = new Vector3
        (
           unitData.StartingDistance * Mathf.Cos(radian),
           unitData.StartingDistance * Mathf.Sin(radian),
           0
        );

        position += Singleton<GameManager>.Instance.Center.transform.position;

        CreateProjectile(position);

        lastGenerationDegree = angle;

    }
    
    protected virtual void GenerateSpiral()
    {
        float radian = currentDegree * Mathf.Deg2Rad;
        Vector3 position = new Vector3
        (
            unitData.StartingDistance * Mathf.Cos(radian),
            unitData.StartingDistance * Mathf.Sin(radian),
            0
        );

        position += Singleton<GameManager>.Instance.Center.transform.position;

        CreateProjectile(position);
    }

    protected virtual void GenerateMultiple()
    {
        float angle = lastGenerationDegree + UnityEngine.Random.Range(45f, 135f);

        for (int i = 0; i < multipleValue; i++)
        {
            // Example: multipleValue 3 with angle 60° places projectiles at 60°, 180° and 300°.
            float radian = (((i * 360f) / multipleValue) + angle) * Mathf.Deg2Rad;
            Vector3 position = new Vector3
            (
               unitData.StartingDistance * Mathf.Cos(radian),
               unitData.StartingDistance * Mathf.Sin(radian),
               0
            );

            position += Singleton<GameManager>.Instance.Center.transform.position;

            CreateProjectile(position);
        }

        lastGenerationDegree = angle;
    }


    protected virtual void CreateProjectile(Vector3 position)
    {
        GameObject gameObject = Singleton<ObjectPoolManager>.Instance.GetObject(unitObjectType);

        if (!gameObject)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Getting unit failed! [" + unitObjectType + "]");
            return;
        }

        ProjectileBehaviour projectileBehaviour = gameObject.GetComponent<ProjectileBehaviour>();

        if(!projectileBehaviour)
        {
            Singleton<UIDebugLabel>.Instance.LogWarning("Generated unit is not a projectile! [" + unitObjectType + "]");
            return;
        }

        projectileBehaviour.UnitData = unitData;
        projectileBehaviour.transform.position = position;
        gameObject.SetActive(true);
    }
}
