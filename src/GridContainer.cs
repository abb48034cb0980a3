/*
 * Keeps components in a rows-by-columns grid centred on a transform and converts between cell
 * indices and local or world positions. The top-left corner sits half the grid's width to the left
 * of the transform origin and half its height above it. Columns grow along +x and rows along -y,
 * and each cell is itemSize across.
 */
using System;

using UnityEngine;


public class GridContainer<T> where T : MonoBehaviour
{
    public T[,] items;
    private GridPosition gridSize;

    private Vector2 itemSize;
    private Vector2 topLeftLocalPosition;
    private Transform transform;

    public GridPosition Size => gridSize;


    public GridContainer(
        GridPosition size, 
        Vector2 itemSize, 
        Transform transform)
    {
        this.gridSize = size;
        this.itemSize = itemSize;
        this.transform = transform;

        // With 4 columns, 3 rows and 1x1 items this is (-2, 1.5).
        this.topLeftLocalPosition = new Vector2(
            -this.gridSize.Column * itemSize.x,
            +this.gridSize.Row * itemSize.y) / 2f;
        // Storage is indexed [row, column].
        this.items = new T[this.gridSize.Row, this.gridSize.Column];
    }

    public void SetElement(T element, GridPosition position)
    {
        if (!position.WithinBounds(gridSize))
        {
            throw new Exception("Cell out of bounds " + position);
        }

        items[position.Row, position.Column] = element;
    }

    /// <summary>
    /// Takes column first, while storage is [row, col].
    /// </summary>
    public void SetElement(T element, int col, int row)
    {
        if (!this.IsPositionWithinBounds(col, row))
        {
            throw new Exception(
                "Cell out of bounds " + col + " : " + row);
        }

        items[row, col] = element;
    }

    private bool IsPositionWithinBounds(int col, int row)
    {
        return col >= 0 && col < this.gridSize.Column 
            && row >= 0 && row < this.gridSize.Row;
    }

    public T GetElement(GridPosition position)
    {
        if (!position.WithinBounds(gridSize))
        {
            throw new Exception("Cell out of bounds " + position);
        }

        return items[position.Row, position.Column];
    }

    public GridPosition WorldToCellPosition(Vector3 worldPosition)
    {
        Vector2 localPosition = (Vector2)this.transform.InverseTransformPoint(worldPosition)
            - topLeftLocalPosition;

        // Rows grow downward, so y is negated, and the int cast truncates toward zero. Local
        // (-1.5, 1.0) minus top-left (-2, 1.5) gives (0.5, -0.5), so column 0 and row 0.
        int rowIndex = -(int)(localPosition.y / itemSize.y);
        return new GridPosition(
            (int)(localPosition.x / itemSize.x), rowIndex);
    }

    public Vector2 CellToLocalPosition(GridPosition cellPosition)
    {
        // Returns the cell centre: row 0, column 0 in the 4x3 example is (-1.5, 1.0).
        return topLeftLocalPosition
            + new Vector2(
                (cellPosition.Column + 0.5f) * itemSize.x, 
                -(cellPosition.Row + 0.5f) * itemSize.y);
    }

    public Vector3 CellToWorldPosition(GridPosition cellPosition)
    {
        return this.transform.TransformPoint(
            this.CellToLocalPosition(cellPosition));
    }

    public void IterateItems(Action<T> action)
    {
        // Visits every slot in row-major order, including empty slots holding null.
        foreach (var cell in items)
        {
            action.Invoke(cell);
        }
    }
}
