/*
 * Holds a grid element's destruction: the element, its grid position and the damage source behind
 * it. PieceDefinitionData and PieceType are not stored but read from the element on each access.
 */
using EventSystem;
using StateMachine;

public class GridElementDestroyedEvent : IGridEvent
{
    IGridElement gridElement;
    IDamageSource destructionSource;
    GridPosition gridPosition;

    public IGridElement GridElement => gridElement;
    public GridElementDefinitionData PieceDefinitionData => gridElement.GetDefinitionData();
    /// <summary>
    /// Calls GetDefinitionData again on every read.
    /// </summary>
    public int PieceType => PieceDefinitionData.DefintionId;

    public IDamageSource DestructionSource => destructionSource;

    public GridPosition GridPosition => gridPosition;

    public GridElementDestroyedEvent(GridPosition gridPosition, IGridElement gridElement, IDamageSource destructionSource)
    {
        this.gridElement = gridElement;
        this.destructionSource = destructionSource;
        this.gridPosition = gridPosition;
    }

}
