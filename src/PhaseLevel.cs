using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PhaseLevel
{
    [SerializeField] private ePHASE_DIFFICULTY difficulty;
    public GameObject[] PhasePrefabs;
    private List<PhaseController> phaseList;
    /// <summary>
    /// Number of phases at the front of PhaseList still eligible to be picked before the window is
    /// rebuilt; 0 means rebuild.
    /// </summary>
    private int choosableWindowSize;

    public ePHASE_DIFFICULTY Difficulty
    {
        get
        {
            return difficulty;
        }
        set
        {
            difficulty = value;
        }
    }

    public List<PhaseController> PhaseList
    {
        get
        {
            return phaseList;
        }
        set
        {
            phaseList = value;
        }
    }

    public int ChoosableWindowSize
    {
        get
        {
            return choosableWindowSize;
        }
        set
        {
            choosableWindowSize = value;
        }
    }
}
