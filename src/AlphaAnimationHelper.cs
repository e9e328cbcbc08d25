/*
 * While the cached Animation is playing, every listed Image and Text is marked dirty each frame,
 * so their graphics are rebuilt and show the values the animation writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaAnimationHelper : MonoBehaviour
{
	/*
	 *	Member Fields
	 */

	[SerializeField] protected Animation animationCached;
	[SerializeField] Image[] images;
	[SerializeField] Text[] texts;
	
	
	/*
	 *	MonoBehaviour
	 */
	
	void Update()
	{
		AlphaControl();
	}

	
	/*
	 *	Methods
	 */

	void AlphaControl()
	{
		if (!animationCached)
			return;

		if (animationCached.isPlaying)
		{
			for (int i = 0; i < images.Length; i++)
				images[i].SetAllDirty();

			for (int i = 0; i < texts.Length; i++)
				texts[i].SetAllDirty();
		}
	}
}
