/*
 * A swap between two grid positions; MatchFinder treats both ends as part of it.
 */
using UnityEngine;

public class Swap {
	public GridPosition from;
    public GridPosition to;

    public Swap(GridPosition from, GridPosition to)
    {
        this.from = from;
        this.to = to;
    }
}
