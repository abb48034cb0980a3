/*
 * Flat, serializable table of CellStatus entries for a grid of given size, addressed by
 * GridPosition. UpdateCellStatus stamps each stored status from a per-grid counter, so later
 * writes carry larger timestamps. SwapCells moves statuses along with their timestamps without
 * re-stamping. Every positional access is bounds-checked and throws outside the grid.
 */
using System;
using UnityEngine;

[Serializable]
public class GridState : ICloneable
{
    [SerializeField] private CellStatus[] cellsData;
    [SerializeField] private GridPosition size;

    int timestamp = 0;

    public GridPosition Size => size;

    public GridState(GridPosition size)
    {
        this.size = size;
        // Size.Column is the width and Size.Row the height; entries stay null until set.
        this.cellsData = new CellStatus[size.Row * size.Column];
    }

    public void UpdateCellStatus(GridPosition cellPosition, CellStatus cellStatus)
    {
        AssertCellPosition(cellPosition);
        // Overwrites whatever timestamp the caller put in the status.
        cellStatus.timestamp = this.NextTimestamp();
        this.cellsData[this.CellPositionToIndex(cellPosition)] = cellStatus;
    }

    public void ClearMatchFlags()
    {
        foreach (var cell in cellsData)
        {
            cell.markedForMatch = false;
        }
    }

    /// <summary>
    /// Entries swap by reference, so each status keeps its timestamp and match mark.
    /// </summary>
    public void SwapCells(GridPosition first, GridPosition second)
    {
        AssertCellPosition(first);
        AssertCellPosition(second);
        var temp = cellsData[CellPositionToIndex(first)];
        cellsData[CellPositionToIndex(first)] = cellsData[CellPositionToIndex(second)];
        cellsData[CellPositionToIndex(second)] = temp;
    }

    void AssertCellPosition(GridPosition position)
    {
        if (!position.WithinBounds(this.size))
        {
            throw new Exception($"Can't get cell status, cell position out of bounds {position}");
        }
    }

    int CellPositionToIndex(GridPosition pos)
    {
        // Row-major index: in a grid 4 columns wide, (2,1) maps to 1*4+2 = 6.
        return pos.Row * size.Column + pos.Column;
    }

    /// <summary>
    /// Deep copy through a JSON round trip of the serialized fields; the counter field is not part
    /// of the JSON, so the copy does not carry it over.
    /// </summary>
    public object Clone()
    {
        return JsonUtility.FromJson<GridState>(JsonUtility.ToJson(this));
    }

    public CellStatus GetCellStatus(GridPosition position)
    {
        AssertCellPosition(position);
        // Returns the stored object itself, so changes made to it change the grid.
        return this.cellsData[CellPositionToIndex(position)];
    }

    int NextTimestamp()
    {
        try
        {
            this.timestamp++;
        }
        catch (OverflowException)
        {
            this.timestamp = 0;
        }
        return this.timestamp;
    }
}
