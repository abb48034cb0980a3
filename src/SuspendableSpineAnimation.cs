/*
 * Freezes this object's Spine animation during pop-up suspends by setting its time scale to 0, and
 * sets it back to 1 on resume; the other suspend kinds do nothing.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SuspendableSpineAnimation : Suspendable
{
	private SkeletonAnimation skeleton;

	private void Awake()
	{
		skeleton = GetComponent<SkeletonAnimation>();
	}

	public override void Suspend()
	{
	}

	public override void Unsuspend()
	{
	}

	public override void HideSuspend()
	{
	}

	public override void HideUnsuspend()
	{
	}

	public override void PopUpSuspend()
	{
		// With no SkeletonAnimation or animation state present, both pop-up calls do nothing.
		if (skeleton != null && skeleton.AnimationState != null)
		{
			skeleton.AnimationState.TimeScale = 0f;
		}
	}

	public override void PopUpUnsuspend()
	{
		if (skeleton != null && skeleton.AnimationState != null)
		{
			skeleton.AnimationState.TimeScale = 1f;
		}
	}
}
