namespace StateMachine
{
    /// <summary>
    /// Whatever a state machine runs for; operations cast it to the type they work on.
    /// </summary>
    public interface IStateMachineOwner
    {
    }
}
