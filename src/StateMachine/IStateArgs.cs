namespace StateMachine
{
    /// <summary>
    /// Arguments that a state keeps for its operations and conditions; each type has a public
    /// parameterless constructor.
    /// </summary>
    public interface IStateArgs
    {
    }
}
