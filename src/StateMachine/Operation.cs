/*
 * Base for assets that carry out a state's actions. DoesAcceptEvent filters events, Execute does
 * the work, and GetRequiredArgTypes names the IStateArgs that the Interaction's container must
 * hold. The helpers fetch args with an override-first lookup and cast the event or owner to a
 * concrete type, turning a failed cast into an exception that carries this asset's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
    public abstract class Operation : ScriptableObject
    {
        public abstract bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent);

        public abstract void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent,
            IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null);

        /// <summary>
        /// Empty by default, so an operation that declares nothing ends up with an emptied
        /// container.
        /// </summary>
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

            // The override is searched first and the default is the fallback; a null override
            // throws. From Interaction, the override is the state's provider and the default is
            // the interaction's own container. When neither holds T, casting null yields null for
            // a reference-type T.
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

        protected T MaybeCastEventToType<T>(IStateMachineEvent stateMachineEvent) where T : IStateMachineEvent
        {
            try
            {
                // An InvalidCastException is replaced by an exception naming the actual and
                // expected types, and the original exception is dropped.
                T result = (T)stateMachineEvent;
                return result;
            }
            catch
            {
                throw new Exception("Invalid message type " + stateMachineEvent.GetType() + " at " + name + " , expected " + typeof(T));
            }
        }

        protected T MaybeCastOwnerToType<T>(IStateMachineOwner owner) where T: IStateMachineOwner
        {
            try
            {
                T result = (T)owner;
                return result;
            }
            catch
            {
                throw new Exception("Invalid owner type " + owner.GetType() + " at " + name + " , expected " + typeof(T));
            }
        }
    }
}
