/*
 * Finds a possible move on a colour grid. FindMove scans every cell from a random starting point,
 * treating each swappable coloured cell as an anchor. It tries each configured pattern, whose
 * offsets are relative to the anchor, and returns the first swap that would complete one. Colour
 * counts and a recoloured clone back the two checks on whether a match is still possible.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovesFinder
{
    private SwapPatternsConfig config;

    public MovesFinder(SwapPatternsConfig config)
    {
        this.config = config;
    }

    public Swap FindMove(GridColorsState gridState)
    {
        int width = gridState.Size.Column;
        int height = gridState.Size.Row;
        int cellCount = height * width;
        // The pivot only sets where the scan starts. The modulo below wraps any value into range,
        // so each cell is still visited exactly once.
        int randomPivot = Random.Range(0, height)*height + Random.Range(0, width);
        for (int startIndex =0; startIndex < cellCount; startIndex++)
            {
            int currentIndex = (startIndex + randomPivot) % cellCount;
            // Index to position: column is index % width, row is index / width. With width 8,
            // index 19 gives column 3, row 2.
            GridPosition currentPosition = new GridPosition(currentIndex % width, currentIndex / width);
            CellStatus currentCell = gridState.GetCellState(currentPosition);

            // Only cells with a colour that may be swapped serve as anchors.
            if (currentCell.pieceColor == null || currentCell.canSwap == false)
                continue;

            foreach (SwapPattern swapPattern in config.patterns)
            {
                bool skip = false;

                // Every necessary offset must land in bounds on a matchable cell of the anchor's
                // colour; one failure skips the whole pattern.
                foreach (GridPosition neccesaryPoint in swapPattern.necessaryPoints)
                {
                    GridPosition necessaryPointPosition = currentPosition + neccesaryPoint;

                    if (!necessaryPointPosition.WithinBounds(gridState.Size))
                    {
                        skip = true;
                        break;
                    }

                    CellStatus necessaryCell = gridState.GetCellState(necessaryPointPosition);

                    if (necessaryCell.pieceColor != null && necessaryCell.canMatch && necessaryCell.pieceColor == currentCell.pieceColor)
                        continue;

                    skip = true;
                    break;
                }

                if (skip)
                    continue;

                foreach (SwapPoint swapPoint in swapPattern.swapPoints)
                {
                    // The target cell only has to be swappable; its colour is not checked.
                    GridPosition swapToPointPosition = currentPosition + swapPoint.swapToPoint;

                    if (!swapToPointPosition.WithinBounds(gridState.Size))
                        continue;

                    if (gridState.GetCellState(swapToPointPosition).canSwap == false)
                        continue;

                    foreach (GridPosition point in swapPoint.swapFromPoints)
                    {
                        GridPosition swapPointPosition = currentPosition + point;

                        if (!swapPointPosition.WithinBounds(gridState.Size))
                            continue;

                        var pointCell = gridState.GetCellState(swapPointPosition);

                        // The first in-bounds source of the anchor's colour that can swap and
                        // match gives the move, from that source to the target.
                        if (pointCell.pieceColor != null && pointCell.canSwap && pointCell.canMatch && pointCell.pieceColor == currentCell.pieceColor)
                            return new Swap(swapPointPosition, swapToPointPosition);
                    }
                }
            }
        }

        // null when no anchor and pattern combination gives a move.
        return null;
    }

    public Dictionary<int, int> GetColorsCount(GridColorsState gridState)
    {
        Dictionary<int, int> colorsCount = new Dictionary<int, int>();

        for (int row = 0; row < gridState.Size.Row; row++)
        {
            for (int column = 0; column < gridState.Size.Column; column++)
            {
                CellStatus cellState = gridState.GetCellState(column, row);

                if (cellState == null || cellState.pieceColor == null)
                    continue;

                // Only positive colours on matchable cells are counted; null colours and colours
                // of zero or below are skipped.
                if (cellState.pieceColor > 0 && cellState.canMatch)
                {
                    if (!colorsCount.ContainsKey(cellState.pieceColor.Value))
                    {
                        colorsCount.Add(cellState.pieceColor.Value, 0);
                    }

                    colorsCount[cellState.pieceColor.Value]++;
                }
            }
        }
        return colorsCount;
    }

    public bool HasEnoughColorsForMatch(GridColorsState gridColorsState)
    {
        var colorsCount = GetColorsCount(gridColorsState);
        foreach (var colorPair in colorsCount)
        {
            // Three of one colour anywhere on the grid is enough; whether those cells are near
            // each other is not checked.
            if (colorPair.Value >= 3)
                return true;
        }
        return false;
    }

    public bool HasEnoughSpaceForMatch(GridColorsState gridState)
    {
        GridColorsState newState = gridState.Clone() as GridColorsState;
        for (int row = 0; row < newState.Size.Row; row++)
        {
            for (int column = 0; column < newState.Size.Column; column++)
            {
                CellStatus cellState = newState.GetCellState(column, row);

                if (cellState == null || cellState.pieceColor == null)
                    continue;

                // Every positive colour becomes 2 on the clone, so FindMove then tests only the
                // layout of swappable and matchable cells, as if all pieces shared one colour.
                if (cellState.pieceColor > 0)
                {
                    newState.UpdateCellState(new GridPosition(column, row), 2, cellState.canMatch, cellState.canSwap, cellState.timestamp);
                }
            }
        }

        return FindMove(newState) != null;
    }
}
