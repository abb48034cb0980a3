using EventSystem;

namespace StateMachine
{
    /// <summary>
    /// An event that a state machine takes to pick its interactions and transitions.
    /// </summary>
    public interface IStateMachineEvent : IMultipurposeEvent
    {
    }
}
