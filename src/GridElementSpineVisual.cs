/*
 * Drives a grid element's visual through a Spine SkeletonAnimation. Playback starts by setting the
 * animation name. IsPlaying decides completion from a coroutine timer, a one-shot flag set on
 * start and the entry on track 0. Once track 0 is seen running, the timer counts the clip's
 * duration down by frame time and keeps reporting playing until it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;

public class GridElementSpineVisual : GameElementVisual
{
    public SkeletonAnimation skeletonAnimation;
    private bool didChangeAnimationThisFrame = false;
    /// <summary>
    /// The seconds left on the timer, where zero or below means no timer is running.
    /// </summary>
    private float currentTimerTime;

    private MeshRenderer MeshRenderer
    {
        get
        {
            return skeletonAnimation?.GetComponent<MeshRenderer>();
        }
    }

    public override bool CanPlayAnimation(string animationPath)
    {
        // Matches the exact animation name in the skeleton data, and a missing skeletonAnimation
        // or data asset throws here.
        foreach (Spine.Animation animation in skeletonAnimation.SkeletonDataAsset.GetSkeletonData(true).Animations)
        {
            if (animation.Name == animationPath)
            {
                return true;
            }
        }
        return false;
    }

    public override void ResetVisual()
    {
        // Only alpha is restored from the ColorController, and without one the skeleton keeps its
        // current color.
        if (GetComponent<ColorController>() != null)
        {
            skeletonAnimation.skeleton.A = GetComponent<ColorController>().Color.a;
        }
    }

    public override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);
        didChangeAnimationThisFrame = false;
    }

    /// <summary>
    /// While the timer runs, always reports playing. A check right after a start also reports
    /// playing once. Otherwise track 0 completion decides, and a track still playing starts a timer
    /// for its clip.
    /// </summary>
    protected override bool IsPlaying()
    {
        // This check comes before the null test, so a running timer reports playing even if
        // skeletonAnimation has since become null.
        if (!TimerIsComplete) { return true; }

        if (skeletonAnimation == null) return false;
        if (didChangeAnimationThisFrame)
        {
            didChangeAnimationThisFrame = false;
            return true;
        }

        TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(0);
        if (trackEntry == null || trackEntry.IsComplete) return false;
        // A missing animation gives a zero timer, which ends at once.
        StartCoroutine(Timer(trackEntry.Animation?.Duration ?? 0f));
        return true;
    }

    private bool TimerIsComplete
    {
        get
        {
            return currentTimerTime <= 0;
        }
    }

    IEnumerator Timer(float time)
    {
        // Example: a 0.5 s clip at 60 fps loses about 0.0167 s each frame and ends after roughly
        // 30 frames, and a newer timer overwrites the remaining time.
        currentTimerTime = time;
        while (!TimerIsComplete)
        {
            currentTimerTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    protected override void StartAnimationPlayback(string animationPath)
    {
        skeletonAnimation.AnimationName = animationPath;
        didChangeAnimationThisFrame = true;
    }

    void Update()
    {
    }
}
