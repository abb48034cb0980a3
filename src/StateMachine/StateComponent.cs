/*
 * MonoBehaviour form of a state, with serialized args, interactions, transitions and a priority.
 * Like State, it hands event handling to a lazily built StateImplementation. It also offers
 * MaybeExtractStateFromGameobject, which turns a GameObject reference into its IState component.
 * OnValidate uses that method to repair transition targets, and StateSwitcher uses it for its
 * permanent state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
    public class StateComponent : MonoBehaviour, IState, IStateInteractionsProvider, IStateTransitionsProvider, IStateArgsProvider
    {
        [SerializeField] private StateArgsContainer stateArgs = new();
        [SerializeField] private List<Interaction> interactions;
        [SerializeField] private List<Transition> transitions;

        /// <summary>
        /// Read once, when Implementation is first built. StateSwitcherImplementation compares it
        /// with the permanent state's priority to decide which state runs first.
        /// </summary>
        [SerializeField] private int priority;

        public List<Interaction> Interactions => interactions;

        public List<Transition> Transitions => transitions;

        public T GetArgsOfType<T>() where T : IStateArgs
        {
            // Covers a container left null, which OnValidate fills from a StateArgsComponent when
            // one is present.
            if (stateArgs == null)
            {
                return default;
            }
            return stateArgs.GetArgsOfType<T>();
        }

        public void AddArgsOfType<T>(T args) where T : IStateArgs
        {
            stateArgs.AddArgsOfType(args);
        }

        public void RemoveArgsOfType<T>() where T : IStateArgs
        {
            stateArgs.RemoveArgsOfType<T>();
        }

        private StateImplementation implementation;
        private StateImplementation Implementation {
            get
            {
                if (implementation == null)
                {
                    implementation = new StateImplementation(this, this, this, priority);
                }
                return implementation;
            }
        }

        public void ProcessEvent(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent)
        {
            Implementation.ProcessEvent(trigger, stateSwitcher, stateMachineEvent);
        }

        /// <summary>
        /// Returns the object itself when it implements IState, such as a State asset or a
        /// StateComponent. For a GameObject it returns the first IState component. Anything else,
        /// or a GameObject with no such component, throws with senderName in the message.
        /// </summary>
        public static IState MaybeExtractStateFromGameobject(UnityEngine.Object stateObject, string senderName)
        {
            if (stateObject == null)
            {
                throw new System.Exception("State object in " + senderName + " is null");
            }

            if (typeof(IState).IsAssignableFrom(stateObject.GetType()))
            {
                return stateObject as IState;
            }
            else
            {
                var gameObject = stateObject as GameObject;
                if (gameObject != null)
                {
                    var state = gameObject.GetComponent<IState>();
                    if (state != null)
                    {
                        return state;
                    }
                    else
                    {
                        throw new System.Exception("State <" + senderName + "> Object " + stateObject.name + " does not implement IState");
                    }
                }
                else
                {
                    throw new System.Exception("State <" + senderName + "> Object " + stateObject.name + " is not a GameObject");
                }
            }
        }

        private void OnValidate()
        {
            try
            {
                // A throw here means some target is not an IState, such as a GameObject dropped
                // into the field. The catch swaps every target for the IState it carries, and a
                // target that has none makes the extractor throw.
                Implementation.ValidateTransitions();
            }
            catch
            {
                foreach (var transition in transitions)
                {
                    if (transition.positiveState != null)
                    {
                        transition.positiveState = (Object)MaybeExtractStateFromGameobject(transition.positiveState, name);
                    }

                    if (transition.negativeState != null)
                    {
                        transition.negativeState = (Object)MaybeExtractStateFromGameobject(transition.negativeState, name);
                    }
                }
            }
            // Only a null container is replaced; one that is already set is kept.
            if (stateArgs == null)
            {
                var comp = GetComponent<StateArgsComponent>();
                if (comp != null)
                {
                    stateArgs = comp.StateArgsContainer;
                }
            }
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
