/*
 * State contract: processes an event for a trigger phase through a switcher and reports a
 * priority.
 */
namespace StateMachine
{
    public interface IState
    {
        void ProcessEvent(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent);
        int GetPriority();
    }
}
