/*
 * Pooled visual effect: spawning shows it and restarts every Spine skeleton beneath it, inactive
 * ones included, on that skeleton's last animation, and despawning hides and renames it.
 */
using UnityEngine;

public class Effect : MonoBehaviour, IPoolableGameObject
{
	[SerializeField]
	private ShockwaveController shockwaveController;

	public void OnSpawn()
	{
		gameObject.SetActive(true);
		foreach (Spine.Unity.SkeletonAnimation skeletonAnimation in gameObject.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>(includeInactive: true))
		{
			int lastAnimationIndex = skeletonAnimation.skeleton.Data.Animations.Count - 1;
			// Track 0 is replaced, and the component's own loop flag decides whether the animation
			// repeats.
			skeletonAnimation.state.SetAnimation(0, skeletonAnimation.skeleton.Data.Animations.Items[lastAnimationIndex], skeletonAnimation.loop);
		}
	}

	public void OnDespawn()
	{
		gameObject.SetActive(false);
		gameObject.name = "Effect";
	}

	public void SetPos(Vector3 worldPos)
	{
		transform.position = worldPos;
	}

	public void SetActive()
	{
		if (shockwaveController != null)
		{
			shockwaveController.Reset();
		}
		gameObject.SetActive(true);
	}
}
