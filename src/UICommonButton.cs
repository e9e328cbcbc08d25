/*
 * A button that exists only in certain UI phases and animates when clicked. Each frame it checks
 * UIManager.Phase against shownPhase; if the phase is absent, it plays the deactivating animation
 * and disables itself. A click plays the sound and the selecting animation. The button then either
 * disables itself or re-arms after a short pause.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UICommonButton : UIButton
{
    [SerializeField]
    private eUI_PHASE[] shownPhase;

    [SerializeField]
    private bool deactivateWithSelecting = false;
    [SerializeField]
    private string deactivatingAnimation = null;
    [SerializeField]
    private string selectingAnimation = null;

    protected override void Update()
    {
        base.Update();

        // If shownPhase is empty, this stays false, so the button deactivates on its first Update.
        bool isShownPhase = false;

        for (int i = 0; i < shownPhase.Length; i++ )
        {
            if(shownPhase[i] == UIManager.Instance.Phase)
            {
                isShownPhase = true;
                break;
            }            
        }

        // DeactivationProcess clears isActive at once, so it starts only one time. isActive is
        // also false while a click Process runs, so a phase change during a click does not start
        // it.
        if (false == isShownPhase && isActive)
            StartCoroutine(DeactivationProcess());
    }

    public override void OnClick()
    {
        if (false == isActive)
            return;

        if (gameObject.activeInHierarchy)
            StartCoroutine(Process());
    }

    private IEnumerator DeactivationProcess()
    {
        isActive = false;

        if (false == string.IsNullOrEmpty(deactivatingAnimation))
        {
            animationCached.Stop();
            animationCached.Play(deactivatingAnimation);
            // The wait is a fixed half second, not the length of the animation.
            yield return new WaitForSeconds(0.5f);
        }

        gameObject.SetActive(false);
    }

    private IEnumerator Process()
    {
        isActive = false;

        if (!mute)
            SoundManager.Instance.Play(clickingSound, eSOUND_CHANNEL.EFFECT, false);

        if (false == string.IsNullOrEmpty(selectingAnimation))
        {
            animationCached.Stop();

            animationCached.Play(selectingAnimation);
            // With deactivateWithSelecting set, the button stays locked until it is disabled;
            // enabling it again runs OnEnable, which sets isActive back to true.
            if (deactivateWithSelecting)
            {

                yield return new WaitForSeconds(animationCached[selectingAnimation].length);
                gameObject.SetActive(false);
                yield break;
            }
            else
            {
                // For preventing multi touching
                yield return new WaitForSeconds(0.25f);
            }
        }
                
        // When there is no selecting animation, this line is reached without any wait, so the
        // button re-arms in the same frame it was clicked.
        isActive = true;
    }



}
