/*
 * An event announcing that a grid element's destruction has finished, carrying the element and a
 * settable grid position. The element is fixed at construction, and the position stays at its
 * default until the setter is used.
 */
using EventSystem;
using StateMachine;

public class GridElementDestructionCompleteEvent : IEventOriginatingFromPiece, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent, IGridEvent
{
    private IGridElement gridElement;
    private GridPosition position;

    public IGridElement GridElement {
        get { 
            return gridElement;
        }
    }

    public GridPosition GridPosition
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }


    public GridElementDestructionCompleteEvent(IGridElement gridElement)
    {
        this.gridElement = gridElement;
    }
}
