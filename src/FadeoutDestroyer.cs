/*
 * A destroyer variant: after DestroyProcess runs, it fades the projectile's sprite for
 * destroyingTime seconds and then deactivates the object. Initialize puts it back in the normal
 * state with a fully opaque sprite.
 */
using UnityEngine;

public class FadeoutDestroyer : UnitDestroyer 
{

	protected override void Initialize ()
	{
		base.Initialize();
		state = eDESTROY_STATE.NORMAL;

		Color projectileColor = projectileBehaviour.SpriteRendererCached.color;
		projectileColor.a = 1;
		projectileBehaviour.SpriteRendererCached.color = projectileColor;
	}

	protected override void StateControl () 
	{
		switch (state)
		{
			case eDESTROY_STATE.NORMAL:
				break;
			case eDESTROY_STATE.DESTROYING:
				if (destroyingTime < pastTime)
				{
					gameObject.SetActive(false);
				}
				else
				{
					projectileBehaviour.SpriteRendererCached.Fadeout(destroyingTime);
					pastTime += Time.deltaTime;
					break;
				}
				break;
		}
	}

	protected override void DestroyProcess()
	{
		state = eDESTROY_STATE.DESTROYING;

		pastTime = 0.0f;
	}
}
