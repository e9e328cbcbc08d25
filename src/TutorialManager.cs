/*
 * Drives one on-screen tutorial while its component is enabled. Enabling resets progress and shows
 * only the label at tutorialLabelIndex. Update then advances currentTutorialStep until it reaches
 * tutorialStep, and disabling hides the label and, for SPIN, both swipe hints. Only the SPIN type
 * has steps; any other type leaves progress at 0.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    private eTUTORIAL_TYPE type = eTUTORIAL_TYPE.INVALID;

    [SerializeField]
    private int tutorialLabelIndex = 0;
    /// <summary>
    /// The number of steps that count as finished. Update stops calling TutorialControl once
    /// currentTutorialStep reaches it, so a value of 0 runs nothing.
    /// </summary>
    [SerializeField]
    private int tutorialStep = 0;
    public int TutorialStep
    {
        get { return tutorialStep; }
    }

    private int currentTutorialStep = 0;
    public int CurrentTutorialStep
    {
        get { return currentTutorialStep; }
    }

    
    void OnEnable()
    {
        currentTutorialStep = 0;

        // First, Off All Label
        for(int i=0; i<UIManager.Instance.TutorialLabel.Length; ++i)
        {
            UIManager.Instance.TutorialLabel[i].SetActive(false);
        }
        // Only turn on an object that need for tutorial
        UIManager.Instance.TutorialLabel[tutorialLabelIndex].SetActive(true);
    }

    void OnDisable()
    {
        // The UI cleanup is skipped when no UIManager instance is left to reach.
        if(null != UIManager.Instance)
        {
            if (eTUTORIAL_TYPE.SPIN == type)
            {
                UIManager.Instance.LeftSwipe.SetActive(false);
                UIManager.Instance.RightSwipe.SetActive(false);
            }
            UIManager.Instance.TutorialLabel[tutorialLabelIndex].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(currentTutorialStep < tutorialStep)
            TutorialControl();
    }       

    private void TutorialControl()
    {
        switch(type)
        {
            case eTUTORIAL_TYPE.SPIN:
                {
                    if (0 == currentTutorialStep)
                    {
                        if (!UIManager.Instance.RightSwipe.activeInHierarchy)
                            UIManager.Instance.RightSwipe.SetActive(true);
                        // Step 0 completes when the rotator's external speed drops below -0.55.
                        if (GameManager.Instance.Protector.Rotator.ExternalSpeed < -0.55f)
                        {
                            currentTutorialStep += 1;
                            UIManager.Instance.RightSwipe.SetActive(false);
                        }
                    }
                    // Step 1 needs the speed above 0.55. This block runs in the same call as step
                    // 0, so the left-swipe hint appears on the same frame that step 0 completes.
                    if (1 == currentTutorialStep)
                    {
                        if (!UIManager.Instance.LeftSwipe.activeInHierarchy)
                            UIManager.Instance.LeftSwipe.SetActive(true);
                        if (0.55f < GameManager.Instance.Protector.Rotator.ExternalSpeed)
                        {
                            currentTutorialStep += 1;
                            UIManager.Instance.LeftSwipe.SetActive(false);
                        }
                    }

                }break;

            default:
                break;
        }
    }

}
