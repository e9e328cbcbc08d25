/*
 * Shows the star balance and animates changes to it. SetCurrency writes the value straight away,
 * or beats once for a one-star change, or starts ChangingCurrency to count toward the new value
 * over 0.75 seconds. Starting a new count cancels any count still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UICurrency : MonoBehaviour
{
    [SerializeField]
    private Text currencyText;

    private Animation animationCached = null;
    private int lastCurrency = 0;

    // Use this for initialization
    void Awake()
    {
        animationCached = GetComponent<Animation>();
    }

    
    public void SetCurrency(int amount, bool beat = false)
    {
        if (beat)
        {
            // added is the absolute difference from the last value set. More than 1 starts a
            // count, exactly 1 beats once, and 0 leaves both the text and the animation untouched.
            int added = Mathf.Abs(amount - lastCurrency);
            if (1 < added)
            {
                StopAllCoroutines();
                StartCoroutine(ChangingCurrency(amount - lastCurrency, lastCurrency, 0.75f));
            }
            else if(0 < added)
            {
                StopAllCoroutines();
                currencyText.text = amount.ToString();
                animationCached.Play("starCurrencyBeat");
            }
        }
        else
        {
            currencyText.text = amount.ToString();
        }
        // Saved before the count coroutine ends, so a new change that arrives during counting
        // stops that count and starts from its target value, not from what is on screen.
        lastCurrency = amount;
    }

    private IEnumerator ChangingCurrency(int added, int old, float duration)
    {
        int integerCurrent = old;
        float current = old;
        // The number of 0.1-second ticks that fill the duration; 0.75 gives 7. A duration below
        // 0.1 gives 0 ticks, leaving only the final text update.
        int step = Mathf.FloorToInt(duration*10);

        for (int i = 0; i < step; ++i)
        {
            // Each tick adds an equal fractional share. For old 0 and added 10, each share is
            // about 1.43, so the text reads 1, 2, 4, 5, 7, 8 and then 9 or 10 depending on float
            // rounding, with a beat on each change.
            current += added/(float)step;

            int integerValue = Mathf.FloorToInt(current);
            if (integerCurrent != integerValue)
            {
                animationCached.Stop();
                animationCached.Play("starCurrencyBeat");
                integerCurrent = integerValue;
                currencyText.text = integerCurrent.ToString();
            }

            yield return new WaitForSeconds(0.1f);
        }

        // If rounding left the shown number short of the target, one more beat marks the jump, and
        // the next line then writes the exact target.
        if(integerCurrent !=  old+added)
        {
            animationCached.Stop();
            animationCached.Play("starCurrencyBeat");
        }

        currencyText.text = (old + added).ToString();
    }
}
