/*
 * An event announcing that a grid element's destruction is starting, carrying the element and the
 * damage source that caused it. CombineOperation raises it with the match's damage source, and
 * DestroyAttachmentWithPiece forwards a copy with a power-up source. The position stays at its
 * default until set.
 */
using EventSystem;
using StateMachine;

public class GridElementDestructionStartEvent : IEventOriginatingFromPiece, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent, IGridEvent
{
    private IDamageSource damageSource;
    private IGridElement gridElement;
    private GridPosition position;

    public IDamageSource DamageSource { 
        get { 
            return damageSource;
        }
    }

    public IGridElement GridElement {
        get { 
            return gridElement;
        }
    }

    public GridPosition GridPosition {
        get
        {
            return position;
        }
        set {
            position = value;
        }
    }

    public GridElementDestructionStartEvent(IGridElement gridElement, IDamageSource damageSource)
    {
        this.gridElement = gridElement;
        this.damageSource = damageSource;
    }
}
