/*
 * Chains Spine animations on one AnimationState through its Complete event. Awake must run first:
 * it takes the state from a SkeletonAnimation on the same object unless one was assigned, and
 * subscribes the completion handler. That handler feeds the finished entry's completed trigger
 * back into SetTrigger. The extension method fans one trigger out to many systems.
 */
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace AnimationBetweenLevels
{
    /// <summary>
    /// Plays a Spine skeleton's animations by trigger name: a trigger plays the entry whose start
    /// trigger it is, and a completed entry fires its next trigger.
    /// </summary>
    public class TriggerSystem : MonoBehaviour
    {
        public List<TriggerAnimation> TriggerList = new List<TriggerAnimation>();

        public Spine.AnimationState AnimationState;

        private void Awake()
        {
            var skeletonAnimation = GetComponent<SkeletonAnimation>();
            // A state assigned before Awake wins. If neither exists at Awake, Complete is never
            // subscribed, so no chain fires even if a state is assigned later.
            if (AnimationState == null && skeletonAnimation != null)
            {
                AnimationState = skeletonAnimation.AnimationState;
            }
            if (AnimationState != null)
            {
                AnimationState.Complete += AnimationState_Complete;
            }
        }

        public void SetTrigger(string trigger)
        {
            // Only the first entry with this start trigger plays, and SetAnimation replaces
            // whatever runs on its track.
            TriggerAnimation entry = TriggerList.FirstOrDefault(t => t.StartAnimationTrigger == trigger);
            if (entry == null || AnimationState == null)
            {
                return;
            }
            AnimationState.SetAnimation(entry.TrackIndex, entry.AnimationName, entry.Loop);
        }

        public void AnimationState_Complete(TrackEntry trackEntry)
        {
            // Matched by track and animation name. A looping entry completes at each loop end, so
            // its chain fires every cycle.
            TriggerAnimation entry = TriggerList.FirstOrDefault(t =>
                t.TrackIndex == trackEntry.TrackIndex && t.AnimationName == trackEntry.Animation?.Name);
            if (entry != null && entry.CompletedTriggerType == TriggerAnimation.AnimationCompletedTriggerType.Local)
            {
                SetTrigger(entry.AnimationCompletedTrigger);
            }
        }
    }

    public static class TriggerSystemExtensions
    {
        /// <summary>
        /// Sets the trigger on every system of the list.
        /// </summary>
        public static void SetTriggers(this List<TriggerSystem> triggerSystems, string trigger)
        {
            foreach (TriggerSystem triggerSystem in triggerSystems)
            {
                if (triggerSystem != null)
                {
                    triggerSystem.SetTrigger(trigger);
                }
            }
        }
    }
}
