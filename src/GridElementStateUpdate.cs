using StateMachine;
using EventSystem;
using UnityEngine.UIElements;

/**
    An event that is send from a piece whenever its state has changed
*/
public class GridElementStateUpdate : IGridElementStateUpdate
{
    /// <summary>
    /// Carries no data; the event type alone signals the change.
    /// </summary>
    public GridElementStateUpdate() : base()
    {
    }
}
