// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton data lists its animations with
// placeholder durations; AnimationState plays track entries in time, completes each after its
// duration and raises Start, Complete and End. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }

        public override string ToString() => Name;
    }

    public class SkeletonData
    {
        public SkeletonData(IEnumerable<Animation> animations)
        {
            Animations = new ExposedList<Animation>(animations);
        }

        public ExposedList<Animation> Animations { get; }

        /// <summary>
        /// A null name is not rejected here and matches the first animation whose Name is null,
        /// whereas the Spine runtime throws ArgumentNullException for a null name.
        /// </summary>
        public Animation FindAnimation(string animationName) => Animations.FirstOrDefault(a => a.Name == animationName);
    }

    public class ExposedList<T> : List<T>
    {
        public ExposedList(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>
        /// Items builds a fresh array sized to Count on every read, so writes to it never reach the
        /// list, whereas the runtime's ExposedList hands out its backing array, which can be longer
        /// than Count.
        /// </summary>
        public T[] Items => ToArray();
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;

        public void SetColor(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }
    }

    public class TrackEntry
    {
        internal float time;
        internal bool completed;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationEnd => Animation?.Duration ?? 0f;
        public bool IsComplete => completed;
        public TrackEntry Next { get; internal set; }
        internal float Delay { get; set; }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryDelegate End;

        internal void RaiseStart() => Start?.Invoke(this);
        internal void RaiseComplete() => Complete?.Invoke(this);
        internal void RaiseEnd() => End?.Invoke(this);

        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; internal set; }
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;

        private Animation Find(string animationName)
        {
            Animation animation = Data?.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            }
            return animation;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            // The entry being replaced gets End at once here, whereas the Spine runtime raises
            // Interrupt on an entry that was already applied and raises its End only when the mix
            // into the new entry finishes.
            if (tracks.TryGetValue(trackIndex, out TrackEntry previous))
            {
                EndEntry(previous);
            }
            var entry = new TrackEntry { Animation = animation, Loop = loop, TrackIndex = trackIndex };
            tracks[trackIndex] = entry;
            entry.RaiseStart();
            Start?.Invoke(entry);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (tracks.TryGetValue(trackIndex, out TrackEntry entry))
            {
                tracks.Remove(trackIndex);
                EndEntry(entry);
            }
        }

        public void ClearTracks()
        {
            foreach (int index in tracks.Keys.ToList())
            {
                ClearTrack(index);
            }
        }

        private void EndEntry(TrackEntry entry)
        {
            entry.RaiseEnd();
            End?.Invoke(entry);
        }

        /// <summary>Moves every track on by delta seconds.</summary>
        public void Update(float delta)
        {
            // Complete is raised from Update here, as there is no Apply step, whereas the Spine
            // runtime queues Complete when the state is applied to a skeleton.
            foreach (int index in tracks.Keys.ToList())
            {
                TrackEntry entry = tracks[index];
                float before = entry.time;
                entry.time += delta * TimeScale * entry.TimeScale;
                float duration = entry.AnimationEnd;
                bool completedNow = duration <= 0f
                    ? before == 0f && entry.time > 0f
                    : Math.Floor(entry.time / duration) > Math.Floor(before / duration);
                if (completedNow && (entry.Loop || !entry.completed))
                {
                    entry.completed = true;
                    entry.RaiseComplete();
                    Complete?.Invoke(entry);
                }
                if (tracks.TryGetValue(index, out TrackEntry still) && still == entry && entry.Next != null
                    && entry.time >= Math.Max(duration, entry.Next.Delay))
                {
                    TrackEntry next = entry.Next;
                    tracks[index] = next;
                    EndEntry(entry);
                    next.RaiseStart();
                    Start?.Invoke(next);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    [Serializable]
    public class AnimationInfo
    {
        public string name;
        public float duration = 1f;
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        [SerializeField] private List<AnimationInfo> animations = new List<AnimationInfo>();
        private SkeletonData data;

        /// <summary>
        /// The quiet argument is ignored. The data is built from the serialized list, with one
        /// Animation per entry at its set duration, and is cached until Clear. The spine-unity
        /// asset reads its data from the exported skeleton file instead.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (data == null)
            {
                data = new SkeletonData(animations.Select(a => new Animation(a.name, a.duration)));
            }
            return data;
        }

        public void Clear()
        {
            data = null;
        }
    }

    /// <summary>A Spine skeleton in the scene: its AnimationState plays in time with the frames.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [SerializeField] private string _animationName;
        public bool loop;
        public float timeScale = 1f;
        private AnimationState state_;
        private Skeleton skeleton_;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public bool valid => state_ != null;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state_;
            }
        }

        public AnimationState state => AnimationState;

        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return skeleton_;
            }
        }

        public Skeleton Skeleton => skeleton;

        public string AnimationName
        {
            get
            {
                return AnimationState?.GetCurrent(0)?.Animation?.Name ?? _animationName;
            }
            set
            {
                _animationName = value;
                if (AnimationState == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state_.ClearTrack(0);
                }
                else
                {
                    state_.SetAnimation(0, value, loop);
                }
            }
        }

        public void Initialize(bool overwrite, bool quiet) => Initialize(overwrite);

        public void Initialize(bool overwrite)
        {
            if ((state_ != null && !overwrite) || skeletonDataAsset == null)
            {
                if (overwrite && skeletonDataAsset == null)
                {
                    state_ = null;
                    skeleton_ = null;
                }
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            skeleton_ = new Skeleton(data);
            AnimationState previous = state_;
            state_ = new AnimationState(data) { TimeScale = previous?.TimeScale ?? 1f };
            if (!string.IsNullOrEmpty(_animationName) && data.FindAnimation(_animationName) != null)
            {
                state_.SetAnimation(0, _animationName, loop);
            }
        }

        public void ClearState()
        {
            state_?.ClearTracks();
        }

        private void Awake()
        {
            Initialize(false);
        }

        private void Update()
        {
            state_?.Update(Time.deltaTime * timeScale);
        }
    }

}
