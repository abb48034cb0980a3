/*
 * The phase in which a state receives an event: Enter, Stay or Exit.
 */
namespace StateMachine
{
    public enum EventTrigger
    {
        Enter,
        Stay,
        Exit
    }
}
