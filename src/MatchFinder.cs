/*
 * Finds colour matches on a grid snapshot by trying configured shape patterns at every cell.
 * FindMatches clears earlier match marks and scans row by row, column by column. At each cell that
 * has a colour, can match and is not yet marked, it tries the patterns in config order. The first
 * pattern whose every point holds the same colour wins, and its cells are marked so later origins
 * cannot reuse them. Each hit becomes a Match recording its cells, colour, bonus position and
 * whether the given swap touched it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Match {

    public GridPosition[] matchCells;
    public GridPosition bonusPosition;
    public int? bonusId;
    public int color = -1;
    public bool causedBySwap;

    /// <summary>
    /// A negative bonusId leaves bonusId null.
    /// </summary>
    public Match(GridPosition[] matchCells, GridPosition bonusPosition, int bonusId, int color, bool causedBySwap)
    {
        if (bonusId >= 0)
            this.bonusId = bonusId;
        this.matchCells = matchCells;
        this.bonusPosition = bonusPosition;
        this.color = color;
        this.causedBySwap = causedBySwap;
    }
}

public class MatchFinder
{
    private MatchPatternsConfig config;

    public MatchFinder(MatchPatternsConfig config)
    {
        this.config = config;
    }

    public Match[] FindMatches(GridColorsState gridState, Swap swap = null)
    {
        gridState.ClearMatchFlags();
        List<Match> result = new List<Match>();

        for (int row = 0; row < gridState.Size.Row; row++)
        {
            for (int column = 0; column < gridState.Size.Column; column++)
            {
                GridPosition checkPosition = new GridPosition(column, row);
                var checkState = gridState.GetCellState(checkPosition);
                // Empty cells and cells already claimed by an earlier match never start a new one.
                if (checkState.pieceColor == null || checkState.markedForMatch) continue;

                if (!checkState.canMatch) continue;
                var currentColor = checkState.pieceColor;

                var candidates = new List<GridPosition>();
                candidates.Add(checkPosition);

                foreach (var pattern in config.patterns)
                {
                    // The bonus place starts at the origin for each pattern, so a pattern that
                    // fails part way leaves no place outside the match that follows.
                    GridPosition typeBonusPos = checkPosition;
                    // Despite its name this holds the largest timestamp seen, so the bonus moves
                    // to the most recently updated cell.
                    int oldestTimestamp = checkState.timestamp;

                    // The swap flag restarts for each pattern from the origin alone; matching
                    // points can set it below.
                    var containsSwap = swap != null && (candidates[0] == swap.from || candidates[0] == swap.to);

                    // Drops cells gathered by a previous failed pattern, keeping only the origin.
                    if (candidates.Count > 1)
                        candidates.RemoveRange(1, candidates.Count - 1);

                    foreach (var point in pattern.points)
                    {
                        try
                        {
                            // Points are offsets from the origin: with points (1,0) and (2,0) at
                            // origin (2,4), the cells checked are (3,4) and (4,4).
                            var loopPos = checkPosition + point;
                            var loopState = gridState.GetCellState(loopPos);

                            if (!loopState.canMatch) break;
                            if (loopState.pieceColor != currentColor || loopState.markedForMatch) break;

                            if (swap != null)
                            {
                                if (loopPos == swap.from || loopPos == swap.to) containsSwap = true;
                            }

                            candidates.Add(loopPos);

                            if (loopState.timestamp > oldestTimestamp)
                            {
                                typeBonusPos = loopPos;
                                oldestTimestamp = loopState.timestamp;
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception while reading a point ends this pattern as a failure
                            // instead of aborting the whole search.
                            break;
                        }
                    }

                    // Only a full fit counts: the origin plus every point, so 3 candidates for a
                    // two-point pattern.
                    if (candidates.Count == pattern.points.Length + 1)
                    {
                        foreach (var candidate in candidates)
                        {
                            var candidateState = gridState.GetCellState(candidate);
                            candidateState.markedForMatch = true;
                        }

                        if (!containsSwap)
                        {
                            // Without the swap the bonus goes to the pattern's fixed offset from
                            // the origin; with it, the most recently updated cell keeps the bonus.
                            typeBonusPos = checkPosition + pattern.defaultBonusPosition;
                        }

                        Match match = new Match(candidates.ToArray(), typeBonusPos, pattern.bonusId, checkState.pieceColor.Value, containsSwap);
                        result.Add(match);
                        // Stops at the first pattern that fits, so config order sets priority
                        // between overlapping shapes.
                        break;
                    }
                }
            }
        }
        return result.ToArray();
    }
}
