/*
 * Stores each cell's color and match and swap flags in a flat row-major array that Unity can
 * serialize. Each slot holds its own CellStatus object, so GetCellState returns the live object
 * and changes made through it alter this state. SwapCells moves those objects between positions,
 * and Clone builds a copy with fresh CellStatus objects. Every accessor checks bounds first and
 * throws when a position falls outside Size.
 */
using System;

using UnityEngine;


[Serializable]
public class GridColorsState : ICloneable
{
    [SerializeField]
    private CellStatus[] cellsData;

    [SerializeField]
    private GridPosition size;

    public GridPosition Size => size;


    public GridColorsState(GridPosition size)
    {
        this.size = size;
        this.cellsData = new CellStatus[size.Row * size.Column];

        for (int i = 0; i < cellsData.Length; i++)
        {
            // Each slot gets its own object, so writes to one cell never touch another.
            cellsData[i] = new CellStatus(null, 0, false, false);
        }
    }

    public void UpdateCellState(GridPosition cellPosition, int? pieceColor, bool canMatch, bool canSwap, int timestamp)
    {
        AssertCellPosition(cellPosition);

        cellsData[CellPositionToIndex(cellPosition)].pieceColor = pieceColor;
        cellsData[CellPositionToIndex(cellPosition)].canMatch = canMatch;
        cellsData[CellPositionToIndex(cellPosition)].canSwap = canSwap;
        cellsData[CellPositionToIndex(cellPosition)].timestamp = timestamp;
    }

    public void SwapCells(GridPosition first, GridPosition second)
    {
        AssertCellPosition(first);
        AssertCellPosition(second);

        CellStatus tmp = cellsData[CellPositionToIndex(first)];
        cellsData[CellPositionToIndex(first)] = cellsData[CellPositionToIndex(second)];
        cellsData[CellPositionToIndex(second)] = tmp;
    }

    private void AssertCellPosition(GridPosition position)
    {
        if (!position.WithinBounds(size))
        {
            throw new Exception("Can't get cell status, cell position out of bounds " + position);
        }
    }

    private void AssertCellPosition(int col, int row)
    {
        // Takes column before row, matching GetCellState(col, row).
        if (col < 0 || col >= size.Column || row < 0 || row >= size.Row)
        {
            throw new Exception("Can't get cell status, cell position out of bounds " + col + ", " + row);
        }
    }

    private int CellPositionToIndex(GridPosition pos)
    {
        // Row-major: with 5 columns, row 2 column 3 maps to 2*5+3 = 13.
        return pos.Row * size.Column + pos.Column;
    }

    private int CellPositionToIndex(int x, int y)
    {
        // x is the column and y the row.
        return y * size.Column + x;
    }


    #region ICloneable

    public object Clone()
    {
        GridColorsState clone = new GridColorsState(size);

        for (int i = 0; i < cellsData.Length; i++)
        {
            // Copies into new objects so that edits to the clone leave this state's cells
            // untouched.
            clone.cellsData[i] = new CellStatus(
                cellsData[i].pieceColor,
                cellsData[i].timestamp,
                cellsData[i].canMatch,
                cellsData[i].canSwap);
        }

        return clone;
    }

    #endregion ICloneable

    public CellStatus GetCellState(GridPosition position)
    {
        AssertCellPosition(position);
        return cellsData[CellPositionToIndex(position)];
    }

    public CellStatus GetCellState(int col, int row)
    {
        AssertCellPosition(col, row);
        return cellsData[CellPositionToIndex(col, row)];
    }

    public void ClearMatchFlags()
    {
        // Works in place because each element is a reference to the stored CellStatus.
        foreach (CellStatus cellState in cellsData)
        {
            cellState.markedForMatch = false;
        }
    }
}
