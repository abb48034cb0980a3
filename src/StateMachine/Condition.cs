/*
 * Base for inspector-assigned assets that decide which branch a Transition takes. Subclasses
 * answer IsSatisfied and may list the IStateArgs types they need, which the transition's container
 * then creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
    public abstract class Condition : ScriptableObject
    {
        public abstract bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider);

        public virtual HashSet<Type> GetRequiredArgTypes()
        {
            return new();
        }

        protected T MaybeExtractArgsFromProviders<T>(IStateArgsProvider defaultStateArgsProvider,
            IStateArgsProvider overrideStateArgsProvider) where T: IStateArgs
        {
            if (!typeof(IStateArgs).IsAssignableFrom(typeof(T)))
            {
                throw new Exception(typeof(T) + "does not implemet IStateArgs");
            }
            
            IStateArgs args = null;

            // The override provider is searched first and the default only as a fallback. With a
            // null override this throws, even if the default holds the args. In Transition the
            // override is the transition's own container and the default is the state's provider.
            if (overrideStateArgsProvider != null)
            {
                args = overrideStateArgsProvider.GetArgsOfType<T>();

                if (args == null)
                {
                    args = defaultStateArgsProvider.GetArgsOfType<T>();
                }

                return (T)args;
            }

            throw new Exception("Args of type " + typeof(T) + " not found for operation " + name);
        }
    }
}
