/*
 * Carries a color bomb request through grid events and the state machine: a grid position, an
 * optional color and the piece ids to replace.
 */
using EventSystem;
using StateMachine;


public class ApplyColorBombEffectEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition position;
    public int[] replaceIds;
    public int? color;

    public ApplyColorBombEffectEvent(GridPosition position, int? color, int[] replaceIds)
    {
        this.position = position;
        this.color = color;
        this.replaceIds = replaceIds;
    }

    public GridPosition GridPosition => position;
}
