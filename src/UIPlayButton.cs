/*
 * Play button that starts the game through UIManager and animates itself out when the UI leaves
 * the home or game-over phase.
 */
using UnityEngine;
using System.Collections;

public class UIPlayButton : UIButton
{
	private float activatedTime;


	protected override void OnEnable()
	{
		base.OnEnable();

		this.activatedTime = Time.time;
	}


	protected override void Update()
	{
		base.Update();

		if(Singleton<UIManager>.Instance.Phase != eUI_PHASE.HOME && Singleton<UIManager>.Instance.Phase != eUI_PHASE.OVER)
		{
			if(this.isActive)
			{
				// DeactivatingProcess clears isActive before its first yield, so this branch
				// doesn't restart it on the next frame unless isActive is set again.
				StartCoroutine(this.DeactivatingProcess());
			}
		}
	}


	public override void OnClick()
	{
		// Clicks within 0.15 s of the button being enabled are ignored.
		if(0.15f <= Time.time - this.activatedTime)
		{
			if(!this.mute)
			{
				Singleton<SoundManager>.Instance.Play(label : this.clickingSound, channel : eSOUND_CHANNEL.EFFECT, loop : false);
			}

			Singleton<UIManager>.Instance.Play();
		}
	}


	//Public.
	public void Hide()
	{
		// Coroutines can't start on an inactive object, so an already hidden button is left alone.
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine(DeactivatingProcess());
		}
	}


	private IEnumerator DeactivatingProcess()
	{
		this.isActive = false;

		this.animationCached.Stop();
		this.animationCached.Play("playButtonDeactivate");

		yield return new WaitForSeconds(0.5f);

		this.gameObject.SetActive(false);
	}
}
