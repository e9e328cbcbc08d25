/*
 * Runs one gameplay phase as a state machine ticked in LateUpdate, except while the UI is paused.
 * READY waits breakTime seconds, records the starting score, sends BeginGenerator to components on
 * the same object and moves to RUN. RUN updates progressRate and checks the end condition chosen
 * by endType: score gained, time elapsed or tutorial steps done. DONE sends EndGenerator and
 * deactivates the object. Enabling the object resets the timer and state and starts the phase's
 * palette colour change.
 */
using UnityEngine;

public class PhaseController : MonoBehaviour
{
    private ePHASE_STATE state;
    [SerializeField] private ePHASE_END_TYPE endType;
    [SerializeField] private eCOLORLABEL phaseColorLabel = eCOLORLABEL.GREEN;
    [SerializeField] private float targetScore;
    [SerializeField] private float targetTime;
    [SerializeField] private float breakTime = 1f;
    [SerializeField] private float colorChangingStartTime = 0.3f;
    [SerializeField] private float colorChangingTime = 1f;
    private float startingScore;
    private float pastTime;
    /// <summary>
    /// Fetched in Awake only for TUTORIAL phases, whose branch in PhaseControl needs a
    /// TutorialManager on the same object.
    /// </summary>
    private TutorialManager tutorialManager;
    private float progressRate;

    public ePHASE_STATE State
    {
        get
        {
            return state;
        }
    }

    public float ProgressRate
    {
        get
        {
            return progressRate;
        }
    }

    private void Awake()
    {
        if (endType == ePHASE_END_TYPE.TUTORIAL)
        {
            tutorialManager = GetComponent<TutorialManager>();
        }
    }

    private void OnEnable()
    {
        Initialize();
    }

    private void LateUpdate()
    {
        if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
        {
            return;
        }

        StateControl();
    }

    private void Initialize()
    {
        pastTime = 0f;
        state = ePHASE_STATE.READY;

        progressRate = 0f;

        Singleton<ColorPalette>.Instance.SetColor(phaseColorLabel, colorChangingStartTime, colorChangingTime);
    }

    private void StateControl()
    {
        switch (state)
        {
            case ePHASE_STATE.READY:
                // pastTime counts from Initialize, so with breakTime 1 the phase enters RUN on the
                // first tick after one second has passed.
                if (breakTime < pastTime)
                {
                    startingScore = Singleton<GameManager>.Instance.Score;
                    SendMessage("BeginGenerator", SendMessageOptions.DontRequireReceiver);

                    state = ePHASE_STATE.RUN;
                }
                break;
            case ePHASE_STATE.RUN:
                PhaseControl();
                break;
            case ePHASE_STATE.DONE:
                // EndProcess only sets DONE, so this runs on the next unpaused tick. Deactivating
                // stops LateUpdate, so EndGenerator is sent once.
                SendMessage("EndGenerator", SendMessageOptions.DontRequireReceiver);
                gameObject.SetActive(false);
                break;
        }

        pastTime += Time.deltaTime;
    }

    private void PhaseControl()
    {
        switch (endType)
        {
            case ePHASE_END_TYPE.SCORE:
                // Example: startingScore 40, targetScore 20, score 50 gives 0.5, and the phase
                // ends once the score reaches 60.
                progressRate = Mathf.Clamp((Singleton<GameManager>.Instance.Score - startingScore) / targetScore, 0f, 1f);
                if (startingScore + targetScore <= Singleton<GameManager>.Instance.Score)
                    EndProcess(true);
                break;
            case ePHASE_END_TYPE.TIME:
                // pastTime includes the break, so breakTime is subtracted. With breakTime 1 and
                // targetTime 10, pastTime 6 gives 0.5, and the phase ends once pastTime exceeds
                // 11.
                progressRate = Mathf.Clamp((pastTime - breakTime) / targetTime, 0f, 1f);
                if (targetTime < pastTime - breakTime)
                    EndProcess(true);
                break;
            case ePHASE_END_TYPE.TUTORIAL:
                progressRate = Mathf.Clamp((float)tutorialManager.CurrentTutorialStep / tutorialManager.TutorialStep, 0f, 1f);
                // A finished tutorial ends without the NEXT sound, because sound defaults to
                // false.
                if (tutorialManager.TutorialStep <= tutorialManager.CurrentTutorialStep) EndProcess();
                break;
        }
    }

    public void BeginProcess()
    {
        // SetActive(true) on an already active object does not raise OnEnable again, so the phase
        // is reset here to restart it.
        if (gameObject.activeSelf)
        {
            Initialize();
        }

        gameObject.SetActive(true);
    }

    public void EndProcess(bool sound = false)
    {
        state = ePHASE_STATE.DONE;


        // No sound while the UI is in the HOME phase.
        if (sound && Singleton<UIManager>.Instance.Phase != eUI_PHASE.HOME)
        {
            Singleton<SoundManager>.Instance.Play(eRESERVED_SOUND.NEXT, eSOUND_CHANNEL.FIXED_NEXT, false);
        }
    }
}
