/*
 * Runs a level goal in which coloured lines of background cells sit in grid rows and the player
 * clears them by matching on those rows. Match events destroy the line in each row a match
 * touches, then move the remaining lines with lower row numbers toward row rows - 1. Once the grid
 * state settles after a move, the controller checks for a win or loss, and may shift all lines one
 * row toward row 0 and spawn a new random line at row rows - 1. The per-move lists and isMoveMade
 * carry state from MatchMadeEvent and MoveMadeEvent to the next GridStateUpdateEvent. The line
 * layout and the destroyed count round-trip through SavedParameters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LinesGameGoalController : LevelGoalsController
{
    [SerializeField] private TextGoalCounterController textGoalController;
    
    /// <summary>
    /// Both lists hold data for the current move and are cleared on each GridStateUpdateEvent, so
    /// destroyedPositions can gather rows from several MatchMadeEvents in one move.
    /// </summary>
    private List<MatchMadeEvent> receivedMatchMadeEvents = new List<MatchMadeEvent>();
    private List<GridPosition> destroyedPositions = new List<GridPosition>();

    private BackgroundCellsGrid backgroundCellsGrid;
    
    private List<BackCellLine> backCellLines = new List<BackCellLine>();
    
    private int minLineLength;
    private int maxLineLength;
    
    /// <summary>
    /// The level's element ids, used as the colour ids that random lines pick from.
    /// </summary>
    private int[] ids;
    
    private int currentDestroyedLinesCount;
    private int targetDestroyedLinesCount;
    /// <summary>
    /// Set by MoveMadeEvent, so only the grid update that follows a player move runs the win or
    /// loss checks and raises lines.
    /// </summary>
    private bool isMoveMade;
    
    public int rows => backgroundCellsGrid.rows;
    public int cols => backgroundCellsGrid.cols;
    
    private GridContainer<BackCell> backCellContainer => backgroundCellsGrid.backCellContainer;
    
    /// <summary>
    /// Smallest row held by any line, which is the line nearest row 0. With no lines it is rows +
    /// 1, one past any valid row, so the row 0 loss check cannot fire.
    /// </summary>
    public int currentMaxLineRow
    {
        get
        {
            if (backCellLines.Count == 0)
            {
                return rows + 1;
            }

            return backCellLines.Select(x => x.currentRow).Min();
        }
    }

    /// <summary>
    /// Colour of the most recently appended line, or -1 when there are none, in which case
    /// SpawnBackCellRandomLine excludes no id.
    /// </summary>
    private int lastSpawnedLineId
    {
        get
        {
            if (backCellLines.Count == 0)
            {
                return -1;
            }

            return backCellLines.Last().colorId;
        }
    }
    
    protected override string[] SavedParameters
    {
        get
        {
            // Each line is written as length-firstColumn-row-colorId and lines are joined by ':',
            // for example "3-2-8-5:6-0-7-1". The first column is the smallest column among the
            // line's cells, which SpawnBackCellLine reads back as the offset.
            string backLinesParameters =
                string.Join(
                    ":",
                    backCellLines.Select
                    (
                        x =>
                            string.Join("-",
                                $"{x.BackCells.Length}",
                                $"{x.BackCells.Min(a => a.Position.Column)}",
                                $"{x.currentRow}",
                                $"{x.colorId}"
                            )
                    )
                );
         
            return new[]
            {
                $"{currentDestroyedLinesCount}",
                backLinesParameters
            };
        }
        // Assigning saved values goes through SetLevelGoalParameters, which appends the parsed
        // lines to whatever lines are already in the list.
        set => SetLevelGoalParameters(value);
    }
    
    /// <summary>
    /// An empty value[1], saved when no line is left, spawns no line.
    /// </summary>
    public override void SetLevelGoalParameters(string[] value)
    {
        currentDestroyedLinesCount = int.Parse(value[0]);
        
        string[] backLinesValues = value[1].Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Lines are spawned in saved order, so the list comes back in the order it was saved in.
        foreach (string backLineValue in backLinesValues)
        {
            string[] paramsValues = backLineValue.Split('-');
            int lineLength = int.Parse(paramsValues[0]);
            int offset = int.Parse(paramsValues[1]);
            int row = int.Parse(paramsValues[2]);
            int colorId = int.Parse(paramsValues[3]);

            SpawnBackCellLine(lineLength, offset, row, colorId);
        }
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);

        // The grid is looked up in the scene rather than serialized, so a BackgroundCellsGrid must
        // exist before Init runs.
        backgroundCellsGrid = FindObjectOfType<BackgroundCellsGrid>();

        ids = levelDefinition.elementsId;
        var gridSize = (levelDefinition.width, levelDefinition.height);
        var cellSize = (levelDefinition.tilewidth, levelDefinition.tileheight);

        var parameters = levelDefinition.levelGoalParameters;
        // The first two goal parameters give the inclusive range of random line lengths, and the
        // first goal count is the number of lines to destroy.
        minLineLength = parameters[0].Value;
        maxLineLength = parameters[1].Value;
        targetDestroyedLinesCount = levelDefinition.levelGoalCounts[0];
        currentDestroyedLinesCount = 0;
        
        backgroundCellsGrid.Init(gridSize, cellSize, ids);
        
        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }
        else
        {
            // This level index starts with a fixed nine-cell line at column 0, row 8, colour 7
            // instead of a raised random line.
            if (GlobalPlayerDataProvider.getInstance().globalUserData.puzzleLevelIndex == 1009)
            {
                SpawnBackCellLine(9, 0, 8, 7);
            }
            else
            {
                // With no lines yet, RaiseLines moves nothing and only spawns the first random
                // line.
                RaiseLines();
            }
        }

        // Initialised after the restore, so the counter starts from the saved destroyed count.
        textGoalController.Init(currentDestroyedLinesCount, targetDestroyedLinesCount, null);
    }

    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is MatchMadeEvent)
        {
            var matchMadeEvent = multipurposeEvent as MatchMadeEvent;
            receivedMatchMadeEvents.Add(matchMadeEvent);

            // Grouping by row and keeping the first position gives one entry per distinct row, so
            // each touched row's line is destroyed once. For example, match cells at (2,5), (3,5)
            // and (3,6) yield rows 5 and 6.
            var verticalPositions = backgroundCellsGrid
                .FindMatchPositions(matchMadeEvent)
                .GroupBy(pos => pos.Row)
                .Select(positions => positions.First())
                .ToArray();

            if (verticalPositions.Length != 0)
            {
                for (int i = 0; i < verticalPositions.Length; i++)
                {
                    var position = verticalPositions[i];
                    destroyedPositions.Add(position);
                    DestroyLine(position.Row);
                }
                
                // Uses every row destroyed so far in this move, not only this event's rows, so the
                // drop starts from the largest row number cleared in the move.
                int[] destroyRows = destroyedPositions.Select(x => x.Row).ToArray();
                DropBackCells(destroyRows);
            }
        }

        if (multipurposeEvent is MoveMadeEvent)
        {
            isMoveMade = true;
        }

        if (multipurposeEvent is GridStateUpdateEvent)
        {
            if (isMoveMade)
            {
                // On a win or a loss, nothing else is done for this update.
                var isWin = UpdateGameState();
                if (isWin)
                {
                    return;
                }

                // && binds tighter than ||, so lines rise in two cases: the move made matches but
                // destroyed no line, or the number of destroyed rows equals rows -
                // currentMaxLineRow. For example, with rows 9 and the top line at row 6, three
                // destroyed rows are needed.
                if (destroyedPositions.Count == 0 && receivedMatchMadeEvents.Count != 0 || destroyedPositions.Count == rows - currentMaxLineRow)
                {
                    RaiseLines();
                }
            }

            isMoveMade = false;
            destroyedPositions.Clear();
            receivedMatchMadeEvents.Clear();
        }
    }

    private bool UpdateGameState()
    {
        // The win is checked first, so reaching the target on the same move that a line reaches
        // row 0 counts as a win.
        if (currentDestroyedLinesCount >= targetDestroyedLinesCount)
        {
            eventSender.SendEventToListeners(new LevelCompleteEvent(true));
            return true;
        }
        else if (currentMaxLineRow == 0 && receivedMatchMadeEvents.Count != 0)
        {
            eventSender.SendEventToListeners(new LevelCompleteEvent(false));
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Existing lines move first so that row rows - 1 is free when the new line spawns there.
    /// </summary>
    private void RaiseLines()
    {
        RaiseLinesByOne();
        SpawnBackCellRandomLine();
    }

    public void DestroyLine(int row)
    {
        // The lookup is by current row, so the row must reflect earlier raises and drops. If no
        // line is found, the error is logged and nothing is counted.
        BackCellLine foundLine = backCellLines.FirstOrDefault(line => line.currentRow == row);
        if (foundLine == null)
        {
            Debug.LogError($"Fail destroy line row number: {row}");
            return;
        }
        
        foreach (var backCell in foundLine.BackCells)
        {
            // Each despawn is caught separately, so one failing cell does not stop the other
            // cells, the line removal or the count.
            try
            {
                backgroundCellsGrid.DespawnBackCell(backCell);
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Error with despawn backCell: {e}");
            }
        }

        backCellLines.Remove(foundLine);

        // Counts every destroyed line, including several destroyed by one match.
        currentDestroyedLinesCount++;
        
        textGoalController.UpdateCurrentCount();
    }

    public void RaiseLinesByOne()
    {
        // Moves every line one row toward row 0 with a two-point Raise animation. Each cell clears
        // its old slot before claiming the new one, so lines must be visited from the lowest row
        // number up; otherwise a line would clear the slot a neighbouring line just took. New
        // lines are appended at row rows - 1, which keeps the list in that order.
        foreach (var line in backCellLines)
        {
            foreach (var backCell in line.BackCells)
            {
                GridPosition currentPosition = backCell.Position;
                List<RouteSection> sections = new List<RouteSection>();
                var firstSection = new RouteSection(backCellContainer.CellToWorldPosition(currentPosition));
                sections.Add(firstSection);
                
                var newPosition = new GridPosition(currentPosition.Column, currentPosition.Row - 1);
                var secondSection = new RouteSection(backCellContainer.CellToWorldPosition(newPosition));
                sections.Add(secondSection);

                var route = new Route(sections);
                backCell.MovementLogic.SetRoute(route);
                backCell.MovementLogic.StartMoving(()=>{}, RouteMovementDefintion.RouteMovementType.Raise);
                
                backCellContainer.SetElement(null, backCell.Position);
                // The cell is rebuilt from its own defId and colorId, so only its grid position
                // changes.
                backCell.Init(newPosition, new BackCellDefinitionData(backCell.defId, backCell.colorId));
                backCellContainer.SetElement(backCell, newPosition);
            }
            
            // The row is also tracked on the line, because every lookup by row reads it there
            // rather than from the cells.
            line.currentRow--;
        }
    }
    
    /// <summary>
    /// Places cells instantly, without animation, at columns offset through offset + lineLength - 1
    /// of the given row; for example, length 3 with offset 2 fills columns 2, 3 and 4. The line is
    /// appended to the end of the list.
    /// </summary>
    public void SpawnBackCellLine(int lineLength, int offset, int row, int colorId)
    {
        // colorId selects the back cell config entry whose definition id is spawned.
        var backCellData = backgroundCellsGrid.config.FindBackCellDataById(colorId);
        BackCell[] backCells = new BackCell[lineLength];

        for (int i = offset; i < lineLength + offset; i++)
        {
            var backCell = backgroundCellsGrid.SpawnBackCell(backCellData.defintionId);
            backCells[i - offset] = backCell;
            var position = new GridPosition(i, row);
            backCell.transform.localPosition = backCellContainer.CellToLocalPosition(position);
            backCell.Init(position, backCellData);
            backCellContainer.SetElement(backCell, position);
        }
        
        backCellLines.Add(new BackCellLine(backCells, row, colorId));
    }

    public void SpawnBackCellRandomLine()
    {
        // New lines always enter at the last row, rows - 1.
        int row = rows - 1;
        // Integer Random.Range excludes its upper bound, hence the + 1 so maxLineLength can be
        // drawn. The clamp keeps the line within the grid width.
        int length = Random.Range(minLineLength, maxLineLength + 1);
        length = Mathf.Clamp(length, 0, cols);

        // Drops the previous line's colour so two consecutive lines never share a colour.
        int[] ids = this.ids.Where(id => id != lastSpawnedLineId).ToArray();
        int idIndex = Random.Range(0, ids.Length);
        int id = ids[idIndex];

        int offset = LineOffset(length);
        
        SpawnBackCellLine(length, offset, row, id);
    }

    /// <summary>
    /// For lines no longer than half the width, the offset is drawn from halfCols - lineLength + 1
    /// up to halfCols - 1, so the line always covers column halfCols; for example, cols 9 and
    /// length 3 give offset 2 or 3, spanning columns 2-4 or 3-5. Longer lines may start at any
    /// column where they fit. The final clamp keeps offset + lineLength within cols.
    /// </summary>
    private int LineOffset(int lineLength)
    {
        int halfCols = cols / 2;
        int offset = 0;

        if (lineLength <= halfCols)
        {
            offset = Random.Range(halfCols - lineLength + 1, halfCols);
        }
        else if (lineLength > halfCols)
        {
            offset = Random.Range(0, cols - lineLength + 1);
        }

        offset = Mathf.Clamp(offset, 0, cols - lineLength);
        return offset;
    }

    public void DropBackCells(int[] destroyRows)
    {
        int topRow = destroyRows.Max();
        
        for (int row = topRow - 1; row >= currentMaxLineRow; row--)
        {
            BackCellLine foundLine = backCellLines.FirstOrDefault(x => x.currentRow == row);

            if (foundLine == null)
            {
                // Rows in the range can be empty, such as a row just vacated by a destroy or a
                // drop, so those rows are skipped.
                Debug.LogWarning($"not found line for row {row}");
                continue;
            }
            
            BackCellLine topLine = backCellLines.FirstOrDefault(x => x.currentRow > foundLine.currentRow);
            int targetRow = topLine != null ? topLine.currentRow : rows;
            targetRow--;

            // A line whose target works out to row 0 stays where it is.
            if (targetRow == 0)
            {
                continue;
            }
            
            foreach (var backCell in foundLine.BackCells)
            {
                List<RouteSection> sections = new List<RouteSection>();
                var currentPosition = backCell.Position;
                var firstSection = new RouteSection(backCellContainer.CellToWorldPosition(currentPosition));
                sections.Add(firstSection);
                var newPosition = currentPosition;

                // Adds one route section per row passed, so the Drop animation steps through each
                // row. newPosition ends at targetRow, or stays unchanged if the line is already
                // there.
                for (int r = currentPosition.Row + 1; r <= targetRow; r++)
                {
                    var pathSectionPosition = new GridPosition(currentPosition.Column, r);

                    var pathSection =
                        new RouteSection(backCellContainer.CellToWorldPosition(pathSectionPosition));
                    sections.Add(pathSection);

                    newPosition = pathSectionPosition;
                }

                var route = new Route(sections);
                backCell.MovementLogic.SetRoute(route);
                backCell.MovementLogic.StartMoving(()=>{ }, RouteMovementDefintion.RouteMovementType.Drop);

                backCellContainer.SetElement(null, backCell.Position);
                backCell.Init(newPosition, new BackCellDefinitionData(backCell.defId, backCell.colorId));
                backCellContainer.SetElement(backCell, newPosition);
            }

            // Same as setting currentRow to targetRow.
            foundLine.currentRow += targetRow - foundLine.currentRow;
        }
    }
    
}
