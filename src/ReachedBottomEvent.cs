/*
 * A data-free event that CollectDropPiece accepts and turns into damage.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class ReachedBottomEvent : IStateMachineEvent, IMultipurposeEvent
{
    public ReachedBottomEvent() : base()
    {
    }
}
