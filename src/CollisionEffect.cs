/*
 * Plays a one-shot effect each time the object is enabled: over time seconds it eases the scale
 * from initialScale to endScale and blends the colour from initialColor to endColor, then
 * deactivates itself so it can be enabled again.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class CollisionEffect : MonoBehaviour 
{
	private Transform transformCached;
	private SpriteRenderer spriteRenderer;

	private float pastTime;

	[SerializeField] float time = 1.0f;
	private float timeFactor = 1.0f;

	[SerializeField] Vector2 initialScale = Vector2.one;
	[SerializeField] Vector2 endScale = Vector2.one;

	[SerializeField] Color initialColor = Color.white;
	[SerializeField] Color endColor = new Color(1, 1, 1, 0);

	void Awake () {
		transformCached = transform;
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Turns elapsed seconds into progress from 0 to 1; time must not be zero.
		timeFactor = 1.0f / time;
	}

	void OnEnable() {
		transformCached.localScale = initialScale;
		spriteRenderer.color = Color.white;
		pastTime = 0.0f;
	}

	void Update () 
	{
		pastTime += Time.deltaTime;

		transformCached.ScaleCubicEasingOut(initialScale, endScale, pastTime * timeFactor);
		spriteRenderer.ColorLinear(initialColor, endColor, pastTime * timeFactor);


		if (time <= pastTime) 
		{
			gameObject.SetActive(false);
		}
	}
}
