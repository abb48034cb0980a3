using EventSystem;
using StateMachine;
using UnityEngine;



/// <summary>
/// This event is whenever a grid element receives damage
/// </summary>
public class GridElementReceivedDamageEvent : IGridEvent, IEventOriginatingFromPiece
{
    /// <summary>
    /// Position is set separately from the constructor and defaults until assigned.
    /// </summary>
    public int id;
    public int remainingHealth;

    public GridPosition position;
    public GridPosition GridPosition { get { return position; } set { position = value; } }

    public GridElementReceivedDamageEvent(int id, int remainingHealth)
    {
        this.id = id;
        this.remainingHealth = remainingHealth;
    }
}
