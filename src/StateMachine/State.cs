/*
 * ScriptableObject form of a state. Its interactions and transitions are set in the inspector and
 * its args live in a runtime-only container. ProcessEvent hands the work to a lazily built
 * StateImplementation that uses this asset as all three providers, with priority 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
    [CreateAssetMenu(fileName = "State", menuName = "ScriptableObjects/StateMachine/State", order = 1)]
    public class State : ScriptableObject, IState, IStateInteractionsProvider, IStateTransitionsProvider, IStateArgsProvider
    {
        [SerializeField] private List<Interaction> interactions;
        [SerializeField] private List<Transition> transitions;

        /// <summary>
        /// Not serialized, so it starts empty on each load and is filled only through
        /// AddArgsOfType. Every switcher that references this asset shares the same container.
        /// </summary>
        private StateArgsContainer argsContainer = new StateArgsContainer();

        public List<Interaction> Interactions => interactions;

        public List<Transition> Transitions => transitions;

        public T GetArgsOfType<T>() where T : IStateArgs
        {
            return argsContainer.GetArgsOfType<T>();
        }

        public void AddArgsOfType<T>(T args) where T : IStateArgs
        {
            argsContainer.AddArgsOfType(args);
        }

        public void RemoveArgsOfType<T>() where T : IStateArgs
        {
            argsContainer.RemoveArgsOfType<T>();
        }

        private StateImplementation implementation;
        private StateImplementation Implementation {
            get
            {
                if (implementation == null)
                {
                    implementation = new StateImplementation(this, this, this);
                }
                return implementation;
            }
        }

        public void ProcessEvent(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent)
        {
            Implementation.ProcessEvent(trigger, stateSwitcher, stateMachineEvent);
        }

        /// <summary>
        /// Runs in the editor. It throws if a transition target doesn't implement IState, and it
        /// resyncs each interaction's and each transition's arg container with the types its asset
        /// declares.
        /// </summary>
        private void OnValidate()
        {
            Implementation.ValidateTransitions();
            foreach (var interaction in interactions)
            {
                interaction.Validate();
            }
            foreach (var transition in transitions)
            {
                transition.ValidateStateArgs();
            }
        }

        public int GetPriority()
        {
            return Implementation.GetPriority();
        }
    }
}
