/*
 * Drives a grid element's visual through a Unity Animator. Playback starts by state name, and
 * IsPlaying combines a one-shot flag set on start with the loop flag and normalized time of the
 * current state on layer 0.
 */
using UnityEngine;

public class GridElementAnimatorVisual : GameElementVisual
{
    public Animator animator;
    private bool didChangeAnimationThisFrame = false;

    public override bool CanPlayAnimation(string animationPath)
    {
        try
        {
            // Any exception while reading the controller's clips, for example from a missing
            // animator or controller, makes the check report false.
            foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
            {
                if (clip.name == animationPath)
                {
                    return true;
                }
            }
        }
        catch { }
        return false;
    }

    public override void ResetVisual() { 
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
        if (animator == null) return false;
        // Right after Play, the state info can still describe the previous state, so the first
        // check after a start reports playing and clears the flag.
        if (didChangeAnimationThisFrame)
        {
            didChangeAnimationThisFrame = false;
            return true;
        }

        float normTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // A looping state always counts as playing, and a non-looping one counts as playing until
        // its normalized time passes 1. For example, 0.98 is still playing and 1.02 has finished.
        return animator.GetCurrentAnimatorStateInfo(0).loop || normTime <= 1;
    }

    protected override void StartAnimationPlayback(string animationPath)
    {
        animator.Play(animationPath);
        didChangeAnimationThisFrame = true;
    }
}
