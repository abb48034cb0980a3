/*
 * Mutable column-and-row pair used as a grid coordinate, with vector arithmetic, value equality,
 * bounds checks and an ordering. Column is horizontal and row grows downward, since Up is (0, -1)
 * and Down is (0, 1).
 */
using System;
using UnityEngine;

[Serializable]
public class GridPosition:System.IComparable
{
    [SerializeField] private int column;
    [SerializeField] private int row;

    public GridPosition(int column, int row)
    {
        Column = column;
        Row = row;
    }

    public int Column { get => column; set => column = value; }
    public int Row { get => row; set => row = value; }
    /// <summary>
    /// Each access builds a new instance, so mutating a returned Zero or One cannot affect later
    /// ones.
    /// </summary>
    public static GridPosition Zero => new GridPosition(0, 0);
    public static GridPosition One=> new GridPosition(1, 1);

    public static GridPosition operator +(GridPosition a) => a;

    public static GridPosition operator -(GridPosition a) => new GridPosition(-a.Column, -a.Row);

    public static GridPosition operator +(GridPosition a, GridPosition b) => new GridPosition(a.Column + b.Column, a.Row + b.Row);

    /// <summary>
    /// Subtraction adds the negation: (3,2) - (1,5) = (2,-3).
    /// </summary>
    public static GridPosition operator -(GridPosition a, GridPosition b) => a + -b;

    public static bool operator ==(GridPosition a, GridPosition b)
    {
        // Casting to object avoids recursing into this operator; two nulls are equal, while null
        // and non-null are not.
        return (object)a != null ? a.Equals(b) : (object)b == null;
    }

    public static bool operator !=(GridPosition a, GridPosition b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        GridPosition other = obj as GridPosition;
        return other != null && this.column == other.column && this.row == other.row;
    }

    /// <summary>
    /// Lower bounds are inclusive and upper bounds exclusive: with toExclusive (8,8), (7,7) is
    /// inside and (8,0) is not.
    /// </summary>
    public bool WithinBounds(GridPosition fromInclusive, GridPosition toExclusive)
    {
        return this.column >= fromInclusive.column && this.column < toExclusive.column && this.row >= fromInclusive.row && this.row < toExclusive.row;
    }

    public bool WithinBounds(GridPosition toExclusive) => WithinBounds(Zero, toExclusive);

    /// <summary>
    /// Combines column and row so that positions equal under Equals hash equally.
    /// </summary>
    public override int GetHashCode()
    {
        return ((unchecked(815904954 * -1521134295) + this.column.GetHashCode()) * -1521134295 + this.row.GetHashCode());
    }

    public override string ToString()
    {
        return $"{column}, {row}";
    }

    /// <summary>
    /// Sorts by row descending, then column ascending: (2,5) comes before (0,3), and (1,3) before
    /// (4,3).
    /// </summary>
    public int CompareTo(object obj)
    {
        GridPosition other = obj as GridPosition;
        var result = other.row.CompareTo(this.row);
        if (result == 0)
            result = this.column.CompareTo(other.column);
        return result;
    }

    public static GridPosition Up => new GridPosition(0, -1);
    public static GridPosition Down => new GridPosition(0, 1);
    public static GridPosition Left => new GridPosition(-1, 0);
    public static GridPosition Right => new GridPosition(1, 0);
}
