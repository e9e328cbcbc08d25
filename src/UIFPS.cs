/*
 * Shows a frame-rate estimate on a Text, refreshed by a loop that Start runs as a coroutine. At
 * normal time scale it samples 1/deltaTime after a 0.1 s wait and rounds it, e.g. 0.02 s gives
 * "50"; otherwise it shows "P".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIFPS : MonoBehaviour
{
    private Text text;
    private float count;
    private string fps = string.Empty;

    private IEnumerator Start() {
        text = GetComponent<Text>();

        while (true) {
            if (Time.timeScale == 1.0f) {
                yield return new WaitForSeconds(0.1f);
                count = (1 / Time.deltaTime);
                fps = Mathf.Round(count).ToString();
            }
            else {
                fps = "P";
            }
            // Real time, so the wait also ends while the time scale is zero.
            yield return new WaitForSecondsRealtime(0.5f);
            text.text = fps;
        }

    }

}
