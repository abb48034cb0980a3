/*
 * Pairs one Operation asset with the trigger that fires it and with a container for the args that
 * operation declares. The owning state calls MaybeExecuteAction on every event and calls Validate
 * from OnValidate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace StateMachine
{
    [Serializable]
    public class Interaction
    {
        [HideInInspector]
        public string name;
        [SerializeField] private Operation operation;
        [SerializeField] private EventTrigger trigger;

        [SerializeField] private StateArgsContainer stateArgsContainer;

        public Operation Action
        {
            get => operation;
            set => operation = value;
        }

        public EventTrigger Trigger
        {
            get => trigger;
            set => trigger = value;
        }

        public void MaybeExecuteAction(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider overrideStateArgsProvider)
        {
            // The trigger and the operation's own event filter must both agree before anything
            // runs.
            if (Trigger == trigger && operation.DoesAcceptEvent(stateMachineEvent))
            {
                // The interaction's container is passed as the default and the state's provider as
                // the override, so args on the state take precedence.
                operation.Execute(stateSwitcher, stateMachineEvent, stateArgsContainer, overrideStateArgsProvider);
            }
        }

        private HashSet<Type> GetRequiredArgTypes()
        {
            if (operation == null)
                return new();
            return operation.GetRequiredArgTypes();
        } 

        /// <summary>
        /// Copies the operation's asset name into the hidden name field and resizes the container
        /// to exactly the operation's required types. With no operation the container is emptied.
        /// </summary>
        public void Validate()
        {
            if (operation != null)
            {
                name = operation.name;
            }

            stateArgsContainer.UpdateArgsList(GetRequiredArgTypes());
        } 
    }
}
