// Stand-in for Unity's engine (UnityEngine): the Animator and its placeholder controller. The
// controller asset lists states with their lengths, the parameter that leads to each, and the
// animation events each fires; the Animator keeps its parameters and plays those states in time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float clipLength = 1f;
        [SerializeField] private bool isLooping;
        [SerializeField] private AnimationEvent[] clipEvents = new AnimationEvent[0];

        public float length => clipLength;
        public AnimationEvent[] events => clipEvents;

        internal bool Loops => isLooping;
    }

    [Serializable]
    public class AnimatorStateEntry
    {
        public string name;
        public AnimationClip clip;
        public string condition;
        public bool conditionValue = true;
        public string next;
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private string defaultState;
        [SerializeField] private List<AnimatorStateEntry> states = new List<AnimatorStateEntry>();

        public AnimationClip[] animationClips => states.Where(s => s.clip != null).Select(s => s.clip).Distinct().ToArray();

        internal string DefaultState => defaultState ?? states.FirstOrDefault()?.name;
        internal IReadOnlyList<AnimatorStateEntry> States => states;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public int shortNameHash => Animator.StringToHash(stateName ?? "");

    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private AnimatorStateEntry current;
        private float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>
        /// Hashes with string.GetHashCode, which on .NET Core can change from one process to the
        /// next, unlike Unity, whose StringToHash gives a name the same number on every run; don't
        /// keep these hashes between runs.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        public void Play(string stateName) => Play(stateName, 0, 0f);

        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        /// <summary>
        /// The layer argument is ignored and one state plays for the whole animator, unlike Unity,
        /// which keeps a state per layer; GetCurrentAnimatorStateInfo ignores its index the same
        /// way.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string shortName = stateName.Split('.').Last();
            AnimatorStateEntry entry = runtimeAnimatorController?.States.FirstOrDefault(s => s.name == shortName);
            if (entry == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            Enter(entry, normalizedTime * Length(entry));
        }

        public void StopPlayback()
        {
        }

        private static float Length(AnimatorStateEntry entry) => entry.clip != null ? entry.clip.length : 0f;

        private void Enter(AnimatorStateEntry entry, float time)
        {
            current = entry;
            stateTime = time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureState();
            if (current == null)
            {
                return new AnimatorStateInfo();
            }
            float length = Length(current);
            return new AnimatorStateInfo
            {
                stateName = current.name,
                length = length,
                loop = current.clip != null && current.clip.Loops,
                normalizedTime = length > 0f ? stateTime / length : 1f
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureState();
            return current?.clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current.clip, weight = 1f } };
        }

        private void EnsureState()
        {
            if (current == null && runtimeAnimatorController?.DefaultState != null)
            {
                current = runtimeAnimatorController.States.First(s => s.name == runtimeAnimatorController.DefaultState);
                stateTime = 0f;
            }
        }

        private bool ConditionHolds(AnimatorStateEntry entry)
        {
            if (string.IsNullOrEmpty(entry.condition))
            {
                return false;
            }
            if (triggers.Remove(entry.condition))
            {
                return true;
            }
            return parameters.TryGetValue(entry.condition, out object v) && (v is bool b ? b == entry.conditionValue : v is int i && i != 0 == entry.conditionValue);
        }

        /// <summary>Moves the current state on by one frame, firing its events and transitions.</summary>
        internal void Tick(float dt)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null)
            {
                return;
            }
            EnsureState();
            AnimatorStateEntry target = runtimeAnimatorController.States.FirstOrDefault(s => s != current && ConditionHolds(s));
            if (target != null)
            {
                Enter(target, 0f);
            }
            if (current == null)
            {
                return;
            }
            float before = stateTime;
            stateTime += dt * speed;
            float length = Length(current);
            if (current.clip != null)
            {
                foreach (AnimationEvent e in current.clip.events)
                {
                    if (e.time >= before && e.time < stateTime)
                    {
                        // Every event gets its stringParameter, unlike Unity, which can also pass
                        // a float, an int, an object reference or the AnimationEvent itself.
                        SendMessage(e.functionName, e.stringParameter);
                    }
                }
            }
            if (stateTime >= length && current.clip != null && current.clip.Loops && length > 0f)
            {
                // Wrapping keeps a looping state's normalizedTime below 1, unlike Unity, where the
                // whole part counts finished loops: a 2 s clip at 5 s reads 0.5 here and 2.5 in
                // Unity.
                stateTime %= length;
            }
            else if (stateTime >= length && !string.IsNullOrEmpty(current.next))
            {
                AnimatorStateEntry next = runtimeAnimatorController.States.FirstOrDefault(s => s.name == current.next);
                if (next != null)
                {
                    Enter(next, 0f);
                }
            }
        }
    }
}
