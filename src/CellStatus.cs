/*
 * Serializable snapshot of one cell: piece colour (null when empty), a timestamp, a match mark and
 * match and swap permissions. The constructor always starts the match mark cleared.
 */
using System;

[Serializable]
public class CellStatus 
{
    public int? pieceColor;
    public int timestamp;
    public bool markedForMatch;
    public bool canMatch = true;
    public bool canSwap = true;

    public CellStatus (int? pieceColor, int timestamp, bool canMatch, bool canSwap)
    {
        this.pieceColor = pieceColor;
        this.timestamp = timestamp;
        this.canMatch = canMatch;
        this.canSwap = canSwap;
        this.markedForMatch = false;
    }
}
