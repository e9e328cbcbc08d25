/*
 * Title panel that is shown by activating it and hidden by playing its deactivation clip before
 * turning it off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//Dependency.
[RequireComponent(typeof(Animation))]

public class UITitle : MonoBehaviour
{
	private Animation animationCached;


	//Protected.
	void Awake()
	{
		this.animationCached = GetComponent<Animation>();
	}


	//Public.
	public void Show()
	{
		this.gameObject.SetActive(true);
	}


	public void Hide()
	{
		// Coroutines can't start on an inactive object, so hiding an already hidden title is
		// skipped.
		if(this.gameObject.activeSelf)
		{
			StartCoroutine(HideProcess());
		}
	}


	private IEnumerator HideProcess()
	{
		this.animationCached.Play("titleDeactivation");
		yield return new WaitForSeconds(this.animationCached["titleDeactivation"].length);

		this.gameObject.SetActive(false);
	}
}
