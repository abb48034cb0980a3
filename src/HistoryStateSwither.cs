/*
 * Extends the state switcher so it also remembers every state it has entered, kept in the order
 * each was first visited. PrevState and DeletePrevState read and trim that list.
 */
using System.Collections.Generic;
using System.Linq;
using StateMachine;

public class HistoryStateSwither : StateSwitcherImplementation
{
    public List<IState> SuspendedStates = new List<IState>();

    public SceneState ActiveState => activeState as SceneState;
    /// <summary>
    /// Most recent suspended state other than the active one, in insertion order.
    /// </summary>
    public SceneState PrevState => SuspendedStates.LastOrDefault(state => (state != activeState)) as SceneState;

    public HistoryStateSwither(IStateMachineOwner owner, IState permanentState) : base(owner, permanentState) { }

    public override void MoveToState(IState newState, IStateMachineEvent stateMachineEvent)
    {
        base.MoveToState(newState, stateMachineEvent);
        // After the base switch, activeState is the new state. A state that is already listed
        // keeps its first position instead of moving to the end.
        if (!SuspendedStates.Contains(activeState))
            SuspendedStates.Add(activeState);
    }

    /// <summary>
    /// Removes only the entry that PrevState picks.
    /// </summary>
    public void DeletePrevState() => SuspendedStates.Remove(PrevState);
}
