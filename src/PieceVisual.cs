/*
 * An Animator-backed visual for pieces. It plays animations by name, reports whether the
 * controller contains a clip with a given name, and reports whether the current animation is still
 * running.
 */
using UnityEngine;

public class PieceVisual : GameElementVisual
{
    public Animator animator;
	
	private bool didChangeAnimationThisFrame;

	public override bool CanPlayAnimation(string animationPath)
	{
		foreach (var anim in animator.runtimeAnimatorController.animationClips)
		{
			if (anim.name == animationPath)
				return true;
		}

		return false;
	}
	
	public override void ResetVisual()
	{
		animator.StopPlayback();
    }

	public override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);
        animator.StopPlayback();
	    animator.enabled = enabled;
	    didChangeAnimationThisFrame = false;
    }

    protected override bool IsPlaying()
    {
	    if (animator == null)
		    return false;
	    // Animator state info updates a frame after Play, so the first check after a start reports
	    // playing and clears the flag.
	    if (didChangeAnimationThisFrame)
	    {
		    didChangeAnimationThisFrame = false;
		    return true;
	    }
	    var normalisedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	    // Looping states always count as playing; others play until normalized time passes 1, so
	    // 0.9 is playing and 1.05 is done.
	    return animator.GetCurrentAnimatorStateInfo(0).loop || normalisedTime <= 1;
    }

    protected override void StartAnimationPlayback(string animationPath)
    {
	    animator.Play(animationPath);
	    didChangeAnimationThisFrame = true;
    }
}
