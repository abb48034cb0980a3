/// <summary>
/// Groups an array of back cells with the row they are on and a color id.
/// </summary>
public class BackCellLine
{
    public BackCell[] BackCells;
    public int currentRow;
    public int colorId;
    
    public BackCellLine(BackCell[] backCells, int row, int colorId)
    {
        BackCells = backCells;
        currentRow = row;
        this.colorId = colorId;
    }
}
