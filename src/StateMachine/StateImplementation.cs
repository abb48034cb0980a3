/*
 * Shared engine behind State and StateComponent. It holds the interactions, transitions and args
 * supplied by its owner and runs them for each event. All interactions run first, then transitions
 * in list order until one reports a move, so earlier transitions outrank later ones.
 */
using System;
using UnityEngine;

namespace StateMachine
{
    public class StateImplementation : IState
    {
        private IStateInteractionsProvider interactionsProvider;
        private IStateTransitionsProvider transitionsProvider;
        private IStateArgsProvider argsProvider;
        private int priority;

        public IStateArgsProvider ArgsProvider
        {
            get => argsProvider;
            set
            {
                argsProvider = value;
            }
        } 

        public StateImplementation(IStateInteractionsProvider interactionsProvider, IStateTransitionsProvider transitionsProvider, IStateArgsProvider argsProvider, int priority = 0)
        {
            this.interactionsProvider = interactionsProvider;
            this.transitionsProvider = transitionsProvider;
            this.argsProvider = argsProvider;
            this.priority = priority;
        }

        /// <summary>
        /// A null list is accepted. A target that isn't an IState throws with the owner's name,
        /// which is blank when the owner isn't a Unity object.
        /// </summary>
        public void ValidateTransitions()
        {
            if (transitionsProvider.Transitions == null)
                return;

            foreach (var transition in transitionsProvider.Transitions)
            {
                if (transition.positiveState != null && !typeof(IState).IsAssignableFrom(transition.positiveState.GetType()))
                {
                    throw new System.Exception("Transition from <" + (transitionsProvider as UnityEngine.Object)?.name + "> positive state" + transition.positiveState.name + " does not implement IState");
                }
                if (transition.negativeState != null && !typeof(IState).IsAssignableFrom(transition.negativeState.GetType()))
                {
                    throw new System.Exception("Transition from <" + (transitionsProvider as UnityEngine.Object)?.name + "> negative state" + transition.negativeState.name + " does not implement IState");
                }
            }
        }

        public void ProcessEvent(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent)
        {
            // Every matching interaction runs, with this state's args as the override provider.
            foreach (var interaction in interactionsProvider.Interactions)
            {
                interaction.MaybeExecuteAction(trigger, stateSwitcher, stateMachineEvent, argsProvider);
            }
            foreach (var transition in transitionsProvider.Transitions)
            {
                // A move has already sent Exit to this state and Enter to the next one inside this
                // call. Returning stops later transitions from acting on the same event.
                if (transition.MaybeExecuteTransition(trigger, stateSwitcher, stateMachineEvent, argsProvider))
                {
                    return;
                }
            }
        }

        public int GetPriority()
        {
            return priority;
        }
    }
}
