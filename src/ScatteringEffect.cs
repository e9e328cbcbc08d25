/*
 * Each time the object is enabled, scatters its child fragments from the centre toward random
 * points and hides each one after its own lifetime, then disables the whole object once none are
 * left.
 */
using UnityEngine;

public class ScatteringEffect : MonoBehaviour 
{

	[SerializeField] RectTransform[] units;
	Vector2[] destinations;
	float[] lifeTime;
	float startingTime;
	RectTransform rectTransformCached;

	[SerializeField] float minDistance = 1;
	[SerializeField] float maxDistance = 10;
	[SerializeField] float speed = 1;

	void Awake () {
		rectTransformCached = GetComponent<RectTransform>();
		// The serialized units array is replaced here by the children's RectTransforms.
		units = new RectTransform[transform.childCount];
		for (int i = 0; i < units.Length; i++) {
			units[i] = transform.GetChild(i).GetComponent<RectTransform>();
		}

		destinations = new Vector2[units.Length];
		lifeTime = new float[units.Length];
	}

	void OnEnable() {
		startingTime = Time.time;
		for (int i = 0; i < units.Length; i++) {
			units[i].anchoredPosition = Vector2.zero;
			units[i].gameObject.SetActive(true);
			float distance = Random.Range(minDistance, maxDistance);
			// Farther targets last longer: with maxDistance 10, a distance of 5 gives 1 second and
			// the maximum distance gives 2.
			lifeTime[i] = distance / maxDistance * 2;
			float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
			// Fragments begin at zero in local space and scatter around it.
			destinations[i] = new Vector2(Mathf.Cos(angle) * distance, Mathf.Sin(angle) * distance);
		}
	}

	void Update () {
		bool allDead = true;

		float passedTime = Time.time - startingTime;

		for (int i = 0; i < units.Length; i++) {
			if (!units[i].gameObject.activeSelf) continue;

			units[i].anchoredPosition = Vector2.Lerp(units[i].anchoredPosition, destinations[i], speed * Time.deltaTime);
			if (lifeTime[i] < passedTime) {
				units[i].gameObject.SetActive(false);
			}

			// A fragment hidden in this pass still counts as alive, so the object is disabled one
			// frame after the last fragment goes.
			allDead = false;
		}

		if (allDead) {
			gameObject.SetActive(false);
		}
	}
}
