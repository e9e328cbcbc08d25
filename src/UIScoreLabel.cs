/*
 * Shows the game's score floored to a whole number and plays a beat animation whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;

//Dependency.
[RequireComponent(typeof(Text))]

public class UIScoreLabel : MonoBehaviour
{
	private Text text;

	private int score;

	private Animation beat;


	//Protected.
	private void Awake()
	{
		this.text = GetComponent<Text>();
		this.beat = GetComponent<Animation>();
	}


	private void Update()
	{
		UpdateScore();
	}


	private void UpdateScore()
	{
		//Update score.
		int tempScore = Mathf.FloorToInt(Singleton<GameManager>.Instance.Score);

		//Only update text when score is changed.
		if(this.score != tempScore)
		{
			this.score = tempScore;
			this.text.text = this.score.ToString();

			//do beat.
			if(this.beat != null && this.score != 0)
			{
				// The beat needs an optional Animation component and is skipped when the score
				// drops back to zero, as on a reset.
				this.beat.Play("scoreLabelBeat");
			}
		}

	}
}
