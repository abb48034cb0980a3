/*
 * Keeps a grid of pooled back cells. Init sets the size, makes one pool for each config definition
 * whose id was requested, and builds the container that maps grid positions to cells and to world
 * positions. Cells are spawned by definition id and then placed and registered by the caller. They
 * can be swapped with animated moves and returned to their pool. FindMatchPositions keeps only the
 * match cells whose back cell has the match color.
 */
using System.Linq;
using UnityEngine;

public class BackgroundCellsGrid : MonoBehaviour
{
    public int rows;
    public int cols;
    public BackCellTypesConfig config;
    /// <summary>
    /// Replaced in Init, so pools only exist for the ids passed to the latest Init call.
    /// </summary>
    PoolManager poolManager = new PoolManager();
    [HideInInspector] public GridContainer<BackCell> backCellContainer;
    private Vector3 itemSize;

    public GridPosition[] FindMatchPositions(MatchMadeEvent eventData)
    {
        return eventData.MatchCells.Where((position) =>
        {
            // Empty positions yield null here, and the null-conditional below compares them
            // without throwing.
            var cell = backCellContainer.GetElement(position);

            return cell?.colorId == eventData.Color;
        }).ToArray();
    }

    public void Init((int, int) gridSize, (int, int) tileSize, int[] colorIds)
    {
        // Item1 is the column count and Item2 the row count; FlasksLevelGoalController passes
        // (Row, Column), which gives the same result for its square 9 by 9 grid.
        cols = gridSize.Item1;
        rows = gridSize.Item2;

        poolManager = new PoolManager();

        foreach (var def in config.definitions)
        {
            // The requested ids are checked against definition ids, not match colors;
            // SpawnBackCell fails for any id that is left out here.
            if (colorIds.Contains(def.data.defintionId))
            {
                var pool = new ObjectPool(def.prefab, 1, transform);
                poolManager.objectPools.Add(def.data.defintionId, pool);
            }
        }

        // Tile sizes are divided by 100 to get world units, so (90, 90) becomes a 0.9 by 0.9 cell.
        itemSize = new Vector3(tileSize.Item1 / 100f, tileSize.Item2 / 100f);
        backCellContainer = new GridContainer<BackCell>(new GridPosition(cols, rows), itemSize, transform);
    }

    /// <summary>
    /// Builds a two-point route from backCell's cell to toBackCell's cell and the same route
    /// reversed, and starts both moves with empty completion callbacks. It then swaps the stored
    /// positions and container entries right away, so grid lookups show the swap before the
    /// animation ends.
    /// </summary>
    public void SwapBackCells(BackCell backCell, BackCell toBackCell)
    {
        var sections = new System.Collections.Generic.List<RouteSection>();
        var currentPosition = backCell.Position;
        var section1 = new RouteSection(backCellContainer.CellToWorldPosition(currentPosition));
        sections.Add(section1);
        var targetPosition = new GridPosition(toBackCell.Position.Column, toBackCell.Position.Row);
        var section2 = new RouteSection(backCellContainer.CellToWorldPosition(targetPosition));
        sections.Add(section2);
        var mainRoute = new Route(sections);
        var sections2 = new System.Collections.Generic.List<RouteSection>();
        sections2.AddRange(sections);
        sections2.Reverse();
        var secondRoute = new Route(sections2);

        backCell.MovementLogic.SetRoute(mainRoute);
        backCell.MovementLogic.StartMoving(() => { },RouteMovementDefintion.RouteMovementType.Swap);

        toBackCell.MovementLogic.SetRoute(secondRoute);
        toBackCell.MovementLogic.StartMoving(() => { }, RouteMovementDefintion.RouteMovementType.Swap);

        // Init is called again with data built from the cell's own id and color, which keeps the
        // definition but changes the position.
        backCell.Init(targetPosition,  new BackCellDefinitionData(backCell.defId, backCell.colorId));
        backCellContainer.SetElement(backCell, targetPosition);
        
        toBackCell.Init(currentPosition, new BackCellDefinitionData(toBackCell.defId, toBackCell.colorId));
        backCellContainer.SetElement(toBackCell, currentPosition);
    }

    public BackCell SpawnBackCell(int id)
    {
        try
        {
            // If the spawned object is not a BackCell, the as cast gives null and SetParent
            // throws; that exception is caught below like any other.
            BackCell newBackCell = poolManager.objectPools[id].SpawnGameObject() as BackCell;
            newBackCell.transform.SetParent(transform);
            return newBackCell;
        }
        catch (System.Exception e)
        {
            // Every failure is logged and the method returns null, so callers receive null instead
            // of an exception.
            Debug.LogError("Fail with SpawnBackCell " + id + ": " + e);
        }

        return null;
    }

    public void DespawnBackCell(BackCell backCell)
    {
        var element = backCellContainer.GetElement(backCell.Position);
        // The slot is cleared only when it still holds this cell, so a cell that another cell has
        // replaced, for example after a swap, stays in place.
        if (element == backCell)
        {
            backCellContainer.SetElement(null, backCell.Position);
        }

        // The pool is picked by defId, so the cell must have been initialised with an id that has
        // a pool.
        poolManager.objectPools[backCell.defId].DespawnGameObject(backCell);
    }
}
