/*
 * Each frame this watches the UI phase and fades a radial blur in on pause and out on other
 * phases. It also resizes the orthographic camera when the screen's height-to-width ratio changes.
 * StateControl compares the phase with the one from the previous frame, so it starts coroutines
 * only on a transition. The over phase also plays the camera's Animation, and while that runs
 * SizeControl applies sizeMultiplier to the stored base size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class CameraBehaviour : MonoBehaviour
{
	/*
	 *	Member Field
	 */

	// caches
	Camera cameraCached;
	Animation animationCached;

	// inspector variables
	[SerializeField] CC_RadialBlur pauseEffect;

	// private fields
	eUI_PHASE lastTickPhase = eUI_PHASE.INVALID;
	[SerializeField] float aspectRatio = 1.778f;
	[SerializeField] float sizeMultiplier = 1.0f;
	float currentOrthographicSize = 1.0F;


	/*
	 *	Property
	 */

	public float AspectRatio
	{
		get { return aspectRatio; }
	}
	

	/*
	 *	MonoBehaviour
	 */

	void Awake()
	{
		cameraCached = GetComponent<Camera>();
		animationCached = GetComponent<Animation>();
	}

	void Update()
	{
		StateControl();

		SizeControl();
	}

	void StateControl()
	{
		// lastTickPhase starts as INVALID, so the first frame always counts as a change.
		bool isStateChanged = lastTickPhase != Singleton<UIManager>.Instance.Phase;
		switch (Singleton<UIManager>.Instance.Phase)
		{
		case eUI_PHASE.TUTORIAL: case eUI_PHASE.HOME: case eUI_PHASE.PLAY:
			if (isStateChanged)
				StartCoroutine(UnpauseProcess());
			break;
			
		case eUI_PHASE.PAUSE:
			if (isStateChanged)
				StartCoroutine(PauseProcess());
			break;
			
		case eUI_PHASE.OVER:
			if (isStateChanged)
			{
				animationCached.Play();
				if (0f < pauseEffect.amount)
					StartCoroutine(UnpauseProcess());
			}
			break;
		}

		lastTickPhase = Singleton<UIManager>.Instance.Phase;
	}

	IEnumerator PauseProcess()
	{
		pauseEffect.amount = 0f;
		pauseEffect.enabled = true;

		float time = 0f;
		while (time < 1.0f)
		{
			// This is a cubic ease-out. rate runs from -1 to 0, so rate³+1 rises fast and then
			// flattens. At time 0.5, rate is -0.5 and gives 0.875 of the 0.125 maximum blur.
			float rate = Mathf.Clamp(time, 0.0f, 1.0f) - 1f;

			pauseEffect.amount = Mathf.Lerp(0f, 0.125f, rate * rate * rate + 1);

			time += Time.deltaTime * 1.0f;

			// Leaving pause mid-fade ends this loop, and the UnpauseProcess started for the new
			// phase fades out from whatever amount was reached.
			if (Singleton<UIManager>.Instance.Phase != eUI_PHASE.PAUSE)
				yield break;

			yield return null;
		}
	}

	IEnumerator UnpauseProcess()
	{
		while (0 < pauseEffect.amount)
		{
			// The blur drops by 0.75 per second, so the full 0.125 clears in about a sixth of a
			// second.
			pauseEffect.amount -= Time.deltaTime * 7.5f * 0.1f;
			if (pauseEffect.amount < 0f)
				pauseEffect.amount = 0f;

			yield return null;
		}

		// Pausing again meanwhile hands the blur to PauseProcess, which keeps it enabled.
		if (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE)
			yield break;

		pauseEffect.enabled = false;
	}

	void SizeControl()
	{
		// This is height over width. The default 1.778 is not exactly equal to a computed ratio
		// such as 1920/1080 = 1.7778, so on such a screen the first frame resizes.
		float currentAspectRatio = (float)Screen.height / (float)Screen.width;
		
		if (aspectRatio != currentAspectRatio)
		{
			// Size grows with the square root of the ratio relative to 16:9. A 9:16 portrait
			// screen has ratio 1.778, and 0.562 × 1.778 ≈ 1 gives a size of about 10.
			cameraCached.orthographicSize = 10f * Mathf.Sqrt(Defined.ASPECT_RATIO_16_9 * currentAspectRatio);
			aspectRatio = currentAspectRatio;
			currentOrthographicSize = cameraCached.orthographicSize;

			// To compensate the position of the center, update the spring.
			Singleton<GameManager>.Instance.Center.RealignSpring();
		}

		// The size is rebuilt from the stored base every frame, so the multiplier never compounds.
		if (animationCached.isPlaying)
			cameraCached.orthographicSize = currentOrthographicSize * sizeMultiplier;
	}

	
}
