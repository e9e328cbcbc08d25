/*
 * Owns every phase instance and switches the active phase. Awake instantiates each level's prefabs
 * inactive and inserts each at a random position, which shuffles the list; TUTORIAL lists keep
 * prefab order. ActivateNextPhase picks from a shrinking window at the front of the list and moves
 * the pick to the back, so recent phases wait before they can repeat. It then ends the current
 * phase and begins the new one. GetDifficulty maps a stage number to a tier through ascending
 * thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhaseManager : Singleton<PhaseManager>
{
    /// <summary>
    /// Ascending stage thresholds; GetDifficulty reads the first four entries.
    /// </summary>
    [SerializeField] private int[] difficultyStep;
    [SerializeField] private PhaseController currentPhase;
    [SerializeField] private List<PhaseLevel> phaseLevels = new List<PhaseLevel>();

    public PhaseController CurrentPhase
    {
        get
        {
            return currentPhase;
        }
    }

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        for (int i = 0; i < phaseLevels.Count; ++i)
        {
            var phaseLevel = phaseLevels[i];
            phaseLevel.PhaseList = new List<PhaseController>(phaseLevel.PhasePrefabs.Length);
            phaseLevel.ChoosableWindowSize = 0;

            for (int j = 0; j < phaseLevel.PhasePrefabs.Length; ++j)
            {
                var phase = Instantiate(phaseLevel.PhasePrefabs[j]).GetComponent<PhaseController>();
                phase.gameObject.SetActive(false);

                // The integer Random.Range excludes its upper bound, so index runs from 0 to Count
                // inclusive, allowing insertion at the end.
                int index = Random.Range(0, phaseLevel.PhaseList.Count + 1);
                if (phaseLevel.Difficulty == ePHASE_DIFFICULTY.TUTORIAL) index = phaseLevel.PhaseList.Count;

                phaseLevel.PhaseList.Insert(index, phase);
            }
        }
    }

    public ePHASE_DIFFICULTY GetDifficulty(int stage)
    {
        // Example with difficultyStep {5, 10, 20, 40}: stage 7 gives NORMAL, and stage 40 or above
        // gives GOD.
        if (stage < difficultyStep[0])
            return ePHASE_DIFFICULTY.EASY;
        else if (stage < difficultyStep[1])
            return ePHASE_DIFFICULTY.NORMAL;
        else if (stage < difficultyStep[2])
            return ePHASE_DIFFICULTY.HARD;
        else if (stage < difficultyStep[3])
            return ePHASE_DIFFICULTY.EXTREME;
        else
            return ePHASE_DIFFICULTY.GOD;
    }

    public void ActivateNextPhase(ePHASE_DIFFICULTY difficulty)
    {
        var phaseLevel = phaseLevels.Find((x) => x.Difficulty == difficulty);

        if (phaseLevel == null)
        {
            Singleton<UIDebugLabel>.Instance.LogError("phase level not found");
            return;
        }

        var phaseList = phaseLevel.PhaseList;
        // The window is refilled when exhausted: 6 phases give (int)3 + 1 = 4. Post-decrement
        // picks from 0..3 and leaves 3, so with [A B C D E F], picking C gives [A B D E F C] and
        // the next pick comes from A, B and D.
        if (phaseLevel.ChoosableWindowSize < 1) phaseLevel.ChoosableWindowSize = (int)(phaseList.Count * 0.5f) + 1;

        int index = Random.Range(0, phaseLevel.ChoosableWindowSize--);

        var nextPhase = phaseList[index];
        phaseList.RemoveAt(index);
        phaseList.Add(nextPhase);

        // With a one-phase list, the same phase is picked again. EndProcess marks it DONE, then
        // BeginProcess re-initialises it because it is still active.
        EndCurrentPhase();

        currentPhase = nextPhase;
        currentPhase.BeginProcess();
    }

    public void ActivateSpecificPhase(ePHASE_DIFFICULTY difficulty, int index)
    {
        var phaseLevel = phaseLevels.Find((x) => x.Difficulty == difficulty);

        if (phaseLevel == null)
        {
            Singleton<UIDebugLabel>.Instance.LogError("phase level not found");
            return;
        }

        var phaseList = phaseLevel.PhaseList;
        // The index refers to the current list order, which ActivateNextPhase rearranges. This
        // call leaves ChoosableWindowSize unchanged.
        var targetPhase = phaseList[index];

        EndCurrentPhase();

        currentPhase = targetPhase;
        currentPhase.BeginProcess();
    }

    public void EndCurrentPhase()
    {
        // Unity's object bool check is false for both null and destroyed objects.
        if (currentPhase)
            currentPhase.EndProcess();
    }

    public int Count(ePHASE_DIFFICULTY difficulty)
    {
        var phaseLevel = phaseLevels.Find((x) => x.Difficulty == difficulty);

        if (phaseLevel == null)
        {
            Singleton<UIDebugLabel>.Instance.LogError("phase level not found");
            return 0;
        }

        return phaseLevel.PhaseList.Count;
    }
}
