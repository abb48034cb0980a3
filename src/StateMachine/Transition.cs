/*
 * One edge out of a state. On a matching trigger and exact event type it checks an optional
 * Condition and moves the switcher to positiveState or negativeState. Its container holds the args
 * the condition declares and is refreshed by ValidateStateArgs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TypeReferences;

namespace StateMachine
{
    [Serializable]
    public class Transition
    {
        public EventTrigger trigger;
        /// <summary>
        /// Limits the inspector's choice to types that implement IStateMachineEvent.
        /// </summary>
        [Inherits(typeof(IStateMachineEvent))]
        public TypeReference requiredEvent;
        [SerializeField] private StateArgsContainer stateArgsContainer;
        public Condition condition;
        public UnityEngine.Object positiveState;
        public UnityEngine.Object negativeState;

        public bool MaybeExecuteTransition(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider stateArgsProvider)
        {
            // Uses exact type equality, so an event derived from requiredEvent's type does not
            // match.
            if (this.trigger == trigger && requiredEvent.Type == stateMachineEvent.GetType())
            {
                // No condition counts as satisfied. The state's args are the default provider and
                // this container is the override.
                if (condition == null || condition.IsSatisfied(stateSwitcher, stateMachineEvent, stateArgsProvider, stateArgsContainer))
                {
                    // A missing target returns false so later transitions still get a chance. True
                    // is returned even when MoveToState ignores a move to the already active
                    // state.
                    if (positiveState != null)
                    {
                        stateSwitcher.MoveToState(positiveState as IState, stateMachineEvent);
                        return true;
                    }
                }
                else
                {
                    if (negativeState != null)
                    {
                        stateSwitcher.MoveToState(negativeState as IState, stateMachineEvent);
                        return true;
                    }
                }
            }
            return false;
        }

        public HashSet<Type> GetRequiredArgTypes()
        {
            if (condition == null)
            {
                return new HashSet<Type>();
            }
            return condition.GetRequiredArgTypes();
        } 

        public void ValidateStateArgs()
        {
            stateArgsContainer.UpdateArgsList(GetRequiredArgTypes());
        }
    }
}
