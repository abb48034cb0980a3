/// <summary>
/// Grid event that carries a locked flag; its GridPosition is always GridPosition.Zero.
/// </summary>
public class ChangeLockedStateEvent : IGridEvent
{
    public bool locked;

    public ChangeLockedStateEvent(bool locked)
    {
        this.locked = locked;
    }

    public GridPosition GridPosition => GridPosition.Zero;
}
