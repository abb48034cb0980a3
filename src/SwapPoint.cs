/*
 * One candidate swap: the offset to move into and the offsets a piece may come from.
 */
using System;

[Serializable]
public class SwapPoint
{
    public GridPosition swapToPoint;
    public GridPosition[] swapFromPoints;
}
