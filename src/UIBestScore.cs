/*
 * Shows the best score and hides itself by playing its appearing animation in reverse. Update
 * polls GameManager's HighScore each frame and rewrites the text only when the score differs from
 * the cached value. Because the cached value starts at 0, a high score of 0 leaves the text as it
 * was set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Animation))]
public class UIBestScore : MonoBehaviour
{
    [SerializeField]
    private Text scoreText; // Set Inspector
    private int bestScore;   

    private Animation animationCached = null;

    // Use this for initialization
    void Awake()
    {
        animationCached = GetComponent<Animation>();       
    }

    void Update()
    {
        if(bestScore != GameManager.Instance.HighScore)
        {
            SetScore();
        }
    }
    
    private void SetScore()
    {
        bestScore = GameManager.Instance.HighScore;
        scoreText.text = bestScore.ToString();
    }

    public void Hide()
    {
        // Coroutines cannot start on an inactive object, so a panel that is already hidden is left
        // alone.
        if(gameObject.activeSelf)
            StartCoroutine(HideProcess());
    }

    private IEnumerator HideProcess()
    {
        animationCached["bestScoreAppearing"].normalizedTime = 1.0f; // Start with completely shown
        animationCached["bestScoreAppearing"].speed = -1.0f; // Play In reverse
        animationCached.Play();

        yield return new WaitForSeconds(animationCached["bestScoreAppearing"].length);

        // Forward speed is restored after the reversed play, so the next appearance runs normally.
        animationCached["bestScoreAppearing"].speed = 1.0f;
        gameObject.SetActive(false);
    }
}
