/*
 * Scene component that owns a StateSwitcherImplementation and feeds it events as an
 * IEventListener. Subclasses call Init with their owner before events arrive, because ReceiveEvent
 * and ClearState use the implementation that Init creates.
 */
using UnityEngine;
using EventSystem;

namespace StateMachine
{
    public abstract class StateSwitcher : MonoBehaviour, IEventListener
    {
        [SerializeField] protected Object permanentState;
        [SerializeField] protected string activeStateName;

        protected StateSwitcherImplementation implementation;

        public virtual void Init(IStateMachineOwner owner)
        {
            implementation = new StateSwitcherImplementation(
                owner: owner,
                permanentState: permanentState as IState
                );
        }

        public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
        {
            var stateMachineEvent = multipurposeEvent as IStateMachineEvent;
            if (stateMachineEvent != null) { 
                implementation.ReceiveEvent( stateMachineEvent );
            }
            // Mirrors the active state's name into a serialized field. It stays blank unless that
            // state is a StateComponent.
            activeStateName = implementation.ActiveStateName;
        }

        private void OnValidate()
        {
            // Replaces a dropped GameObject with its IState component, so the as-cast in Init
            // finds a state.
            if (permanentState != null)
                permanentState = (Object)StateComponent.MaybeExtractStateFromGameobject(permanentState, name);
        }

        public void ClearState()
        {
            implementation.ClearState();
        }
    }
}
