/*
 * Popup dialog that opens at once with a sound and closes after waiting out an animation clip. The
 * static PopupOpened flag is shared by every dialog and stays true until the hide coroutine has
 * deactivated the object.
 */
using UnityEngine;
using System.Collections;

public class UIPopupDialog : MonoBehaviour
{
	public static bool PopupOpened = false;


	private Animation animationCached;


	private void Awake()
	{
		this.animationCached = GetComponent<Animation>();
	}


	//Public.
	public void Open()
	{
		PopupOpened = true;

		this.gameObject.SetActive(true);

		Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.POPUP, channel : eSOUND_CHANNEL.EFFECT, loop : false);
	}


	public void Hide()
	{
		Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.COMMON_CLICK, channel : eSOUND_CHANNEL.EFFECT, loop : false);

		// The click sound plays at once, but the object stays active until the wait in HideProcess
		// ends.
		StartCoroutine(HideProcess());
	}


	private IEnumerator HideProcess()
	{
		this.animationCached.Play("popupDisappearing_01");

		yield return new WaitForSeconds(this.animationCached["popupAppearing_01"].length);

		this.gameObject.SetActive(false);

		PopupOpened = false;
	}
}
