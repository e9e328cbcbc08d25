/*
 * Forwards stop and resume requests to every star effect assigned in the inspector.
 */
using UnityEngine;

public class BackgroundStartManager : MonoBehaviour 
{

	[SerializeField] BackgroundStarEffect[] effects = null;

	public void StopEffects()
	{
		for (int i = 0; i < effects.Length; ++i)
			effects[i].Stop();
	}

	public void ResumeEffects()
	{
		for (int i = 0; i < effects.Length; ++i)
			effects[i].Resume();
	}
}
