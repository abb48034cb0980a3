/*
 * Builds fixed routes over the grid from level data: BuildPaths finds start markers (attachment id
 * 40) and end markers (id 41), then walks from each start through path tiles until an end cell is
 * reached. GetPathPoints finds the path containing a cell and returns the next steps along it.
 * BuildPaths must run before GetPathPoints; the lists and dictionary are never cleared, so a
 * second BuildPaths throws on the repeated start keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GridPathBuilder
{
    private CellsGrid grid;
    private GridPathElementsConfig pathConfig;
    private List<GridPosition> startPositions = new List<GridPosition>();
    private List<GridPosition> endPositions = new List<GridPosition>();
    private Dictionary<GridPosition, GridPath> paths = new Dictionary<GridPosition, GridPath>();

    private const int startPathItemId = 40;
    private const int endPathItemId = 41;

    public GridPathBuilder(CellsGrid grid, GridPathElementsConfig pathConfig)
    {
        this.grid = grid;
        this.pathConfig = pathConfig;
    }

    public void BuildPaths(LevelLoader.LevelDefinition levelDefinition)
    {
        // find start and end positions
        for (int i=0; i<levelDefinition.height; ++i)
        {
            for (int j=0; j<levelDefinition.width; ++j)
            {
                // attachmentsData is indexed [row, column] and positions are built as (j, i),
                // column first.
                if (levelDefinition.attachmentsData[i,j]== startPathItemId)
                {
                    startPositions.Add(new GridPosition(j, i));
                }
                if (levelDefinition.attachmentsData[i,j] == endPathItemId)
                {
                    // One end marker registers a 2x2 block: its cell, the cell to the right, and
                    // both cells at row i-1; e.g. a marker at (4,6) adds (4,6), (5,6), (4,5),
                    // (5,5).
                    endPositions.Add(new GridPosition(j, i));
                    endPositions.Add(new GridPosition(j+1, i));
                    endPositions.Add(new GridPosition(j, i-1));
                    endPositions.Add(new GridPosition(j+1, i-1));
                }
            }
        }

        // build a path per start position
        foreach(var pos in startPositions)
        {
            paths.Add(pos, BuildPath(levelDefinition, pos));
        }
    }

    private GridPath BuildPath(LevelLoader.LevelDefinition levelDefinition, GridPosition startPosition)
    {
        List<GridPosition> positions = new List<GridPosition>();
        var pos = startPosition;

        // Each step takes the first listed direction of the current tile that stays in bounds and
        // was not yet visited.
        while(!endPositions.Contains(pos))
        {
            positions.Add(pos);

            // pathsData is indexed [Row, Column]; GetDefinition throws if the tile id has no
            // definition.
            var nextDirections = pathConfig.GetDefinition(levelDefinition.pathsData[pos.Row, pos.Column]).availbleDirections;
            foreach(var dir in nextDirections)
            {
                var nextPos = pos + dir;
                if (nextPos.WithinBounds(grid.CellsContainer.Size) && !positions.Contains(nextPos))
                {
                    pos = nextPos;
                    break;
                }
            }
        }
        // The end cell becomes the last point, and a full path is marked final.
        positions.Add(pos);
        return new GridPath(positions.ToArray(), true);
    }

    public GridPath GetPathPoints(GridPosition origin, int numberOfSpacesToMove)
    {
        // Searches every path and uses the first occurrence of origin found.
        foreach(var path in paths)
        {
            for (int i=0; i < path.Value.Points.Length; ++i)
            {
                if (path.Value.Points[i] == origin)
                {
                    // Counts points after index i; e.g. path length 10 with origin at i=6 leaves
                    // 3, so asking for 5 returns 3 points with finalMove true, asking for 2
                    // returns 2 with false.
                    var trueMovable = path.Value.Points.Length - i - 1;
                    var numberOfPointsToReturn = Mathf.Min(numberOfSpacesToMove, trueMovable);
                    var finalMove = numberOfPointsToReturn == trueMovable;              
                    var points = new GridPosition[numberOfPointsToReturn];
                    Array.Copy(path.Value.Points, i + 1, points, 0, numberOfPointsToReturn);
                    return new GridPath(points, finalMove);
                }
            }
        }

        // Thrown when origin lies on no built path.
        throw new Exception("Cant't find a path for point " + origin);
    }
}

/// <summary>
/// Ordered cells plus a flag telling whether the last point is the path's end.
/// </summary>
public class GridPath
{
    private GridPosition[] points;
    private bool isFinal;
    public GridPath(GridPosition[] points, bool final)
    {
        this.points = points;
        this.isFinal = final;
    }

    public GridPosition[] Points { get { return points; } }
    public bool IsFinal {  get { return isFinal; } }
}
