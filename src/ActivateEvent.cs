/*
 * State machine and multipurpose event that carries an ActivationType, exposed read-only for
 * conditions to compare.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class ActivateEvent : IStateMachineEvent, IMultipurposeEvent
{
    ActivationType activationType;
    public ActivationType ActivationType { get { return activationType; } }

    public ActivateEvent(ActivationType activationType)
    {
        this.activationType = activationType;
    }
}
