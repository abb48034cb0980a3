using System;

namespace AnimationBetweenLevels
{
    /// <summary>
    /// One entry of a TriggerSystem: the animation that its start trigger plays, and the trigger
    /// that the animation fires when it completes.
    /// </summary>
    [Serializable]
    public class TriggerAnimation
    {
        /// <summary>
        /// None fires nothing on completion; Local fires the completed trigger on the same system.
        /// </summary>
        public enum AnimationCompletedTriggerType
        {
            None,
            Local
        }

        public string AnimationName;
        public bool Loop;
        public string StartAnimationTrigger;
        public int TrackIndex;
        public AnimationCompletedTriggerType CompletedTriggerType;
        public string AnimationCompletedTrigger;

        public TriggerAnimation()
        {
        }

        public TriggerAnimation(string animationName, bool loop, string startAnimationTrigger, int trackIndex,
            AnimationCompletedTriggerType completedTriggerType, string animationCompletedTrigger)
        {
            AnimationName = animationName;
            Loop = loop;
            StartAnimationTrigger = startAnimationTrigger;
            TrackIndex = trackIndex;
            CompletedTriggerType = completedTriggerType;
            AnimationCompletedTrigger = animationCompletedTrigger;
        }
    }
}
