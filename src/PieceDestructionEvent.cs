/*
 * An event describing one stage of a piece's destruction, carrying the piece, the stage and the
 * damage source. The position is written through Position and read through either Position or
 * GridPosition, which share one field, so it stays at its default until Position is assigned.
 */
using StateMachine;
using EventSystem;

public class PieceDestructionEvent : IEventOriginatingFromPiece, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent, IGridEvent
{
    private PieceDestructionStage destructionStage;
    private IDamageSource damageSource;
    private Piece piece;
    private GridPosition position;


    public PieceDestructionStage DestructionStage
    {
        get
        {
            return destructionStage;
        }
    }


    public IDamageSource DamageSource
    {
        get
        {
            return damageSource;
        }
    }

    public Piece Piece { 
        get { 
            return piece;
        }
    }

    public GridPosition Position
    {
        get { 
            return position;
        }
        set { 
            position = value;
        }
    }

    public PieceDestructionEvent(
        Piece piece,
        PieceDestructionStage destructionStage,
        IDamageSource damageSource
    )
    {
        this.piece = piece;
        this.destructionStage = destructionStage;
        this.damageSource = damageSource;
    }

    /// <summary>
    /// A read-only view of the same field that Position sets, satisfying the grid event interface.
    /// </summary>
    public GridPosition GridPosition
    {
        get
        {
            return position;
        }
    }
}
