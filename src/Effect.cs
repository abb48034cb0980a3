using UnityEngine;

public class Effect : MonoBehaviour, IPoolableGameObject
{
	[SerializeField]
	private ShockwaveController shockwaveController;

	/// <summary>
	/// Each Spine child restarts on its last animation, using the skeleton's own loop flag.
	/// </summary>
	public void OnSpawn()
	{
		base.gameObject.SetActive(value: true);
		Spine.Unity.SkeletonAnimation[] componentsInChildren = base.gameObject.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>(includeInactive: true);
		foreach (Spine.Unity.SkeletonAnimation skeletonAnimation in componentsInChildren)
		{
			int num = skeletonAnimation.skeleton.Data.Animations.Count - 1;
			skeletonAnimation.state.SetAnimation(0, skeletonAnimation.skeleton.Data.Animations.Items[num], skeletonAnimation.loop);
		}
	}

	public void OnDespawn()
	{
		base.gameObject.SetActive(value: false);
		// The name is reset so pooled copies look the same when idle.
		base.gameObject.name = "Effect";
	}

	public void SetPos(Vector3 worldPos)
	{
		base.transform.position = worldPos;
	}

	public void SetActive()
	{
		// The shockwave is reset before showing so it plays from the start on reuse.
		if (shockwaveController != null)
		{
			shockwaveController.Reset();
		}
		base.gameObject.SetActive(value: true);
	}
}
