/*
 * These extension methods set a transform's scale or position, or a sprite's colour, to a blend of
 * two values at a given progress. They use linear, cubic ease-in, cubic ease-out or smoothstep
 * curves, plus alpha fades stepped by frame time. Callers track their own progress. Each blend
 * method clamps progress to 0..1 and returns early once the target value is already reached.
 */
using UnityEngine;

public static class EasingExtension
{
	public static void ScaleLinear(this Transform transform, Vector3 startValue, Vector3 endValue, float rate)
	{
		if (transform.localScale == endValue)
			return;

		rate = Mathf.Clamp(rate, 0.0f, 1.0f);
		transform.localScale = Vector3.Lerp(startValue, endValue, rate);
	}

	public static void ColorLinear(this SpriteRenderer sprite, Color startValue, Color endValue, float rate)
	{
		if (sprite.color == endValue)
			return;

		rate = Mathf.Clamp(rate, 0.0f, 1.0f);
		sprite.color = Color.Lerp(startValue, endValue, rate);
	}

	/// <summary>
	/// This is a cubic ease-in: rate 0.5 yields 0.125, so the change is slow at first and fast at
	/// the end.
	/// </summary>
	public static void ScaleCubicEasingIn(this Transform transform, Vector3 startValue, Vector3 endValue, float rate)
	{
		if (transform.localScale == endValue)
			return;

		rate = Mathf.Clamp(rate, 0.0f, 1.0f);
		transform.localScale = Vector3.Lerp(startValue, endValue, rate * rate * rate);
	}

	public static void ColorCubicEasingIn(this SpriteRenderer sprite, Color startValue, Color endValue, float rate)
	{
		if (sprite.color == endValue)
			return;

		rate = Mathf.Clamp(rate, 0.0f, 1.0f);
		sprite.color = Color.Lerp(startValue, endValue, rate * rate * rate);
	}

	public static void ScaleCubicEasingOut(this Transform transform, Vector3 startValue, Vector3 endValue, float rate)
	{
		if (transform.localScale == endValue)
			return;

		// Shifting rate to -1..0 makes rate³+1 rise quickly and then level off, so 0.5 yields
		// 0.875.
		rate = Mathf.Clamp(rate, 0.0f, 1.0f) - 1;
		transform.localScale = Vector3.Lerp(startValue, endValue, rate * rate * rate + 1);
	}

	public static void ColorCubicEasingOut(this SpriteRenderer sprite, Color startValue, Color endValue, float rate)
	{
		if (sprite.color == endValue)
			return;

		rate = Mathf.Clamp(rate, 0.0f, 1.0f) - 1;
		sprite.color = Color.Lerp(startValue, endValue, rate * rate * rate + 1);
	}

	public static void Fadein(this SpriteRenderer sprite, float duration)
	{
		if (sprite.color.a == 1.0f)
			return;

		// Each call adds frameTime/duration, so this must run once per frame. With duration 0.5 at
		// 60 fps, alpha gains about 0.033 per frame and is opaque after 30 frames.
		float alpha = sprite.color.a + Time.deltaTime / duration;
		alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

	public static void Fadeout(this SpriteRenderer sprite, float duration)
	{
		if (sprite.color.a == 0.0f)
			return;

		float alpha = sprite.color.a - Time.deltaTime / duration;
		alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

	public static void MoveSmoothly(this Transform transform, Vector3 startValue, Vector3 endValue, float rate)
	{
		if (transform.position == endValue)
			return;

		rate = Mathf.Clamp(rate, 0.0f, 1.0f);
		// Smoothstep 3r²−2r³ is slow at both ends: 0.5 maps to 0.5 and 0.25 maps to 0.156.
		transform.position = Vector3.Lerp(startValue, endValue, rate * rate * (3.0f - 2.0f * rate));
	}
}
