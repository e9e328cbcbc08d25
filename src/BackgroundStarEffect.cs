/*
 * Animates one background star sprite: it shrinks and fades it out, then grows and fades it back
 * in, over and over, while sliding it along x and wrapping it round the screen. Fadein and Fadeout
 * are coroutines that start each other when they finish, so one fade chain runs beside the Move
 * coroutine, and phase records which fade is current. Stop and Resume share the isStopCalled flag,
 * which lets the chain end at zero scale and start again later. Every coroutine waits without
 * changing anything while the UI manager reports its pause phase.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class BackgroundStarEffect : MonoBehaviour 
{

	ePHASE phase;
	enum ePHASE
	{
		FADEOUT, FADEIN, DISAPPEARED,
	}

	private SpriteRenderer spriteRendererCached;
	private Transform transformCached;

	private bool isStopCalled = false;

	[SerializeField] float speed = 1.0f;
	[SerializeField] float twinkleInterval = 3.0f;
	private float timeFactor = 1.0f;
	private float screenWidth = 20.0f;
	[SerializeField] float maximumScale = 0.5f;

	void Awake () 
	{
		spriteRendererCached = GetComponent<SpriteRenderer>();
		transformCached = transform;
		// Scale change per second, so a full fade between maximumScale and zero takes
		// twinkleInterval seconds; with the defaults 0.5 / 3 this is about 0.167 per second.
		timeFactor = maximumScale / twinkleInterval;
		// The GameManager instance and its background camera must be findable when Awake runs.
		screenWidth = Singleton<GameManager>.Instance.BackgroundCamera.aspect * 20.0f;
	}

	void OnEnable() {
		StopAllCoroutines();
		// The int overload of Random.Range excludes the upper bound, so this gives 0 or 1: an even
		// chance of starting with a fade in or a fade out.
		if (0 < Random.Range(0, 2)) {
			StartCoroutine(Fadein(Random.Range(0.0f, 3.0f), 0.0f));
		} else {
			StartCoroutine(Fadeout(Random.Range(0.0f, 3.0f), 0.0f));
		}

		StartCoroutine(Move());
	}

	public void Stop()
	{
		isStopCalled = true;
		if (phase == ePHASE.FADEIN)
		{
			StopAllCoroutines();
			StartCoroutine(Fadeout(0, Random.Range(0.0f, 6.0f)));
			StartCoroutine(Move());
		}
	}

	public void Resume()
	{
		isStopCalled = false;
		if (phase == ePHASE.DISAPPEARED)
		{
			StartCoroutine(Fadein(Random.Range(0.0f, 6.0f), 0));
		}
	}

	IEnumerator Fadeout(float startDelay, float nextDelay)
	{
		phase = ePHASE.FADEOUT;

		float currentScale = transformCached.localScale.x;

		yield return new WaitForSeconds(startDelay);

		while (true) 
		{
			if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			{
				yield return new WaitForSeconds(Defined.INTERVAL30);
				continue;
			}

			transformCached.localScale = Vector3.one * currentScale;
			spriteRendererCached.color = new Color(1, 1, 1, currentScale / maximumScale);
			currentScale -= timeFactor * Defined.INTERVAL30;

			if (currentScale < 0) 
			{
				transformCached.localScale = Vector3.zero;
				spriteRendererCached.color = new Color(1, 1, 1, 0);
				// After Stop, the chain ends here instead of starting Fadein; Resume restarts it
				// from the DISAPPEARED phase.
				if (isStopCalled)
				{
					phase = ePHASE.DISAPPEARED;
					yield break;
				}

				StartCoroutine(Fadein(nextDelay, 0));
				yield break;
			}

			yield return new WaitForSeconds(Defined.INTERVAL30);
		}
	}

	IEnumerator Fadein(float startDelay, float nextDelay)
	{
		phase = ePHASE.FADEIN;

		float currentScale = transformCached.localScale.x;

		yield return new WaitForSeconds(startDelay);

		while (true) 
		{
			if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			{
				yield return new WaitForSeconds(Defined.INTERVAL30);
				continue;
			}

			transformCached.localScale = Vector3.one * currentScale;
			spriteRendererCached.color = new Color(1, 1, 1, currentScale / maximumScale);
			currentScale += timeFactor * Defined.INTERVAL30;

			if (maximumScale < currentScale) 
			{
				transformCached.localScale = Vector3.one * maximumScale;
				spriteRendererCached.color = new Color(1, 1, 1, 1);

				StartCoroutine(Fadeout(nextDelay, 0));
				yield break;
			}

			yield return new WaitForSeconds(Defined.INTERVAL30);
		}

	}

	IEnumerator Move()
	{
		while (true) 
		{
			if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			{
				yield return new WaitForSeconds(Defined.INTERVAL30);
				continue;
			}

			transformCached.Translate(new Vector3(Defined.INTERVAL30 * speed, 0, 0));

			// With aspect 1.5 the width is 30, so a star passing x = 18 is moved back by 36 to x =
			// -18.
			if (screenWidth * 0.6 < transformCached.position.x) 
			{
				transformCached.Translate(new Vector3(-screenWidth * 1.2f, 0, 0));
			}

			yield return new WaitForSeconds(Defined.INTERVAL30);
		}
	}

}
