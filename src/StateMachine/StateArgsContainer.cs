/*
 * Stores a list of IStateArgs objects, looked up by type, with the first assignable entry winning.
 * Interaction and Transition call UpdateArgsList from the editor so the list holds instances for
 * exactly the types their asset declares. Code adds or replaces entries with AddArgsOfType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
    [Serializable]
    public class StateArgsContainer : IStateArgsProvider
    {
        /// <summary>
        /// SerializeReference lets the list keep instances of different IStateArgs classes,
        /// including null slots.
        /// </summary>
        [SerializeReference] private List<IStateArgs> stateArgs = new List<IStateArgs>();

        public void UpdateArgsList(HashSet<Type> argTypes)
        {
            // Each missing type gets a new instance, which requires a concrete type with a public
            // parameterless constructor.
            foreach (Type type in argTypes)
            {
                if (!ContainsArgsOfType(type))
                {
                    stateArgs.Add((IStateArgs)Activator.CreateInstance(type));
                }
            }

            // Then drops nulls and entries that match no required type. Removal waits for a second
            // loop so the list isn't changed mid-enumeration. For example, required {A} with [B,
            // null] becomes [B, null, A] after the first pass, then [A].
            var toRemove = new List<IStateArgs>();
            foreach (var arg in stateArgs)
            {
                bool found = false;
                if (arg != null)
                {
                    foreach (Type type in argTypes)
                    {
                        if (type.IsAssignableFrom(arg.GetType()))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    toRemove.Add(arg);
                }
            }

            foreach (var arg in toRemove)
            {
                stateArgs.Remove(arg);
            }
        }

        public T GetArgsOfType<T>() where T : IStateArgs
        {
            foreach (var arg in stateArgs)
            {
                if (typeof(T).IsAssignableFrom(arg.GetType()))
                {
                    return (T)arg;
                }
            }

            return default;
        }

        private bool ContainsArgsOfType(Type type)
        {
            foreach (var arg in stateArgs)
            {
                // A null entry makes GetType throw; the catch logs and moves on, so null slots
                // never count as a match.
                try
                {
                    if (type.IsAssignableFrom(arg.GetType()))
                    {
                        return true;
                    }
                }
                catch
                {
                    Debug.Log(ToString());
                }
            }

            return false;
        }

        public void AddArgsOfType<T>(T args) where T : IStateArgs
        {
            // Removing first keeps at most one entry per T when entries are added through this
            // method.
            RemoveArgsOfType<T>();
            stateArgs.Add(args);
        }

        public void RemoveArgsOfType<T>() where T : IStateArgs
        {
            var argsOfType = GetArgsOfType<T>();
            if (argsOfType != null)
            {
                stateArgs.Remove(argsOfType);
            }
        }
    }
}
