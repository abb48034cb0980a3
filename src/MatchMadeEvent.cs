/*
 * Describes one match: the cells involved, an optional color, and the swap that caused it, if any.
 * The property setters are empty, so assignments are discarded and the values stay as constructed.
 */
using EventSystem;

public class MatchMadeEvent : IMultipurposeEvent, IGridOutputEvent
{
    GridPosition[] matchCells;
    int? color;
    bool causedBySwap;
    Swap causedSwap;

    public GridPosition[] MatchCells => matchCells;

    public int? Color { get => color; set { } }
    public bool CausedBySwap { get => causedBySwap; set {} }
    public Swap CausedSwap { get => causedSwap; set {} }

    public MatchMadeEvent(GridPosition[] matchCells, int? colorMatch, bool causedBySwap, Swap causedSwap)
    {
        this.matchCells = matchCells;
        this.color = colorMatch;
        this.causedBySwap = causedBySwap;
        this.causedSwap = causedSwap;
    }
}
