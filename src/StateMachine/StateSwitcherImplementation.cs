/*
 * Runs a two-layer state machine: a permanent state that sees every event, and an optional active
 * state that transitions replace through MoveToState. Each event reaches both states with the Stay
 * trigger, in an order set by their priorities.
 */
using System;

using UnityEngine;

using EventSystem;

namespace StateMachine
{
    [Serializable]
    public class StateSwitcherImplementation : IEventListener
    {
        protected IStateMachineOwner owner;
        protected IState activeState;
        protected IState permanentState;

        public IStateMachineOwner Owner => owner;

        public string ActiveStateName => activeState is StateComponent ? (activeState as StateComponent).name : "";

        public StateSwitcherImplementation(
            IStateMachineOwner owner,
            IState permanentState)
        {
            this.owner = owner;
            this.permanentState = permanentState;
        }

        protected virtual void ProcessEvent(IStateMachineEvent stateMachineEvent)
        {
            if (permanentState == null)
            {
                throw new Exception("No permanent state found for " + owner);
            }
            // The active state goes first only when its priority is strictly higher: 5 against 0
            // runs active then permanent, while 0 against 0 runs permanent first. In the else
            // branch activeState is read after the permanent state runs, so a state entered
            // through a permanent transition gets the same event at once.
            if (activeState != null && activeState.GetPriority() > permanentState.GetPriority())
            {
                activeState.ProcessEvent(EventTrigger.Stay, this, stateMachineEvent);
                permanentState.ProcessEvent(EventTrigger.Stay, this, stateMachineEvent);
            }
            else
            {
                permanentState.ProcessEvent(EventTrigger.Stay, this, stateMachineEvent);
                activeState?.ProcessEvent(EventTrigger.Stay, this, stateMachineEvent);
            }
        }

        public virtual void MoveToState(IState newState, IStateMachineEvent stateMachineEvent)
        {
            // This is a reference comparison, so re-entering the current state sends neither Exit
            // nor Enter.
            if (newState == activeState)
                return;
            activeState?.ProcessEvent(EventTrigger.Exit, this, stateMachineEvent);
            activeState = newState;
            activeState.ProcessEvent(EventTrigger.Enter, this, stateMachineEvent);
        }

        public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
        {
            var stateMachineEvent = multipurposeEvent as IStateMachineEvent;
            if (stateMachineEvent != null)
            {
                ProcessEvent(stateMachineEvent);
            }
        }

        public void ClearState()
        {
            // Drops the active state without sending it Exit.
            activeState = null;
        }
    }
}
