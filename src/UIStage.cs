/*
 * Shows the current stage number and a progress gauge. Each frame it copies the stage from
 * GameManager and scales the gauge by the current phase's progress rate. When the stage goes past
 * 1, it fills the gauge, plays a clearing animation, and half a second later empties and recolours
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIStage : MonoBehaviour
{
	public const string DAY = "Day ";

	//Stage clearing gauge.
	[SerializeField] private Image gauge;
	[SerializeField] private Text stageText;

	private int stage = 1;

	private Animation animationCached;


	//Protected.
	private void Awake()
	{
		this.animationCached = GetComponent<Animation>();
	}


	private void Update()
	{
		GaugeControl();
	}


	private void GaugeControl()
	{
		//Update stage.
		if(this.stage != Singleton<GameManager>.Instance.Stage)
		{
			string[] strings = this.stageText.text.Split(' ');
			// Keeps the text before the first space and replaces the rest, so "Day 3" becomes "Day
			// 4".
			this.stageText.text = strings[0] + " " + Singleton<GameManager>.Instance.Stage.ToString();

			this.stage = Singleton<GameManager>.Instance.Stage;

			if(1 < this.stage)
			{
				this.gauge.rectTransform.localScale = Vector2.one;

				//Clearing effect
				animationCached.Play("stageClearing");

				//Recover progressbar
				Invoke("RecoverProgressBar", 0.5f);
			}
		}

		//Target clearing rate.
		PhaseController currentPhase = Singleton<PhaseManager>.Instance.CurrentPhase;

		// The gauge freezes while the phase is READY.
		if(currentPhase != null && currentPhase.State != ePHASE_STATE.READY)
		{
			// ProgressRate becomes the gauge's horizontal scale, so 0.5 draws it half full.
			this.gauge.rectTransform.localScale = new Vector2(currentPhase.ProgressRate, 1.0f);
		}
	}


	private void RecoverProgressBar()
	{
		// A zero scale empties the gauge until the next phase's progress fills it again.
		this.gauge.rectTransform.localScale = Vector2.zero;
		this.gauge.color = Singleton<ColorPalette>.Instance.TargetColor.CenterColor;
	}


	public void Show()
	{
		Invoke("RecoverProgressBar", 0.1f);
		this.gameObject.SetActive(true);
	}


	//Show & hide.
	public void Hide()
	{
		if(this.gameObject.activeSelf)
		{
			StartCoroutine(HideProcess());
		}
	}


	private IEnumerator HideProcess()
	{
		// Plays the appearing clip backwards from its end to hide, then resets its speed for the
		// next appearance.
		this.animationCached["stageAppearing"].normalizedTime = 1.0f;
		this.animationCached["stageAppearing"].speed = -1.0f;
		this.animationCached.Play();
		
		yield return new WaitForSeconds(animationCached["stageAppearing"].length);

		this.animationCached["stageAppearing"].speed = 1.0f;

		gameObject.SetActive(false);
	}
}
