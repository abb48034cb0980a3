/*
 * Runs a rising-rows goal on a grid of background cells, with row 0 at the top and new rows
 * entering at the bottom row. Every targetMoveCountBetweenRaise moves, all cells shift up a row
 * and a random partial row appears at the bottom. Swap matches and destroyed bonus pieces inside
 * the top spawn-zone rows create cells that fall down their column. When a fall ends, its landing
 * row is checked, and a full row is removed and counted while the cells above it sink one row. The
 * level is won when the destroyed-row count reaches the target and lost when any cell reaches the
 * spawn zone, and progress is saved as three strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TetrisLevelGoalController : LevelGoalsController
{
	[SerializeField]
	private TextGoalCounterController textGoalController;
	private CellsGrid cellsGrid;
	private BackgroundCellsGrid backgroundCellsGrid;

	private int minLineLength;
	private int maxLineLength;

	private int currentMoveCountBetweenRaise;
	private int targetMoveCountBetweenRaise;

	private int currentDestroyedLinesCount;
	private int targetDestroyedLinesCount;

	/// <summary>
	/// Ids of the three back-cell kinds; Init hands all three to the background grid through
	/// colorIds.
	/// </summary>
	private int defaultBackCellId = 8;

	/// <summary>
	/// Number of top rows in the spawn zone, where falling cells are created and where any resting
	/// cell means a loss; Init replaces the default of 3 from the level parameters.
	/// </summary>
	private int spawnCellsZoneRowCount = 3;
	/// <summary>
	/// A separate container for the spawn-zone markers, so they never count in row checks or in the
	/// loss check, which both read backCellContainer.
	/// </summary>
	private GridContainer<BackCell> spawnBackCellContainer;
	private int spawnBackCellId = 2; 

	private int bonusBackCellId = 7;

	/// <summary>
	/// Falling bonus cells are drawn at the overlay order and set back to the normal order when
	/// they land.
	/// </summary>
	private int normalSortingOrder = -2;
	private int overlaySortingOrder = -1;

	/// <summary>
	/// A move sets this, and a grid update that does not end the level clears it, so a raise
	/// happens only on updates that follow a move.
	/// </summary>
	private bool isMoveMade;

	public int rows => backgroundCellsGrid.rows;
	public int cols => backgroundCellsGrid.cols;

	private GridContainer<BackCell> backCellContainer => backgroundCellsGrid.backCellContainer;
	private int[] colorIds => new int[] { defaultBackCellId, spawnBackCellId, bonusBackCellId };

	protected override string[] SavedParameters
	{
		get
		{
			List<GridPosition> backCellsWithData = new List<GridPosition>();
			backCellContainer.IterateItems(x => { if (x != null) backCellsWithData.Add(x.Position); });

			// Positions are encoded as column:row pairs joined by dashes in container order, so
			// cells at (0, 8) and (3, 7) give a string such as "0:8-3:7".
			string backCellData = string.Join("-", backCellsWithData.Select(x => string.Join(":", string.Format("{0}", x.Column), string.Format("{0}", x.Row))));

			// The order is destroyed-row count, moves since the last raise, then positions;
			// SetLevelGoalParameters reads them in the same order.
			return new string[] { string.Format("{0}", currentDestroyedLinesCount), string.Format("{0}", currentMoveCountBetweenRaise), backCellData, };
		}
		set => SetLevelGoalParameters(value);
	}

	public override void SetLevelGoalParameters(string[] value)
	{
		// Each position is parsed as column then row, and every restored cell takes the default
		// id, so bonus colours are not kept.
		currentDestroyedLinesCount = int.Parse(value[0]);
		currentMoveCountBetweenRaise = int.Parse(value[1]);

		var encodedPositions = value[2].Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
		var gridPositions = new List<GridPosition>();

		foreach (var encodedPosition in encodedPositions)
		{
			var coordinates = encodedPosition.Split(':');
			var gridPosition = new GridPosition(int.Parse(coordinates[0]), int.Parse(coordinates[1]));

			gridPositions.Add(gridPosition);
		}

		// An empty third string, a save with no cells, restores none.
		SpawnBackCells(gridPositions.ToArray(), backCellContainer, defaultBackCellId);
	}

	public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
	{
		base.Init(levelDefinition, savedGameData, isLiteAdventureMode);

		cellsGrid = FindObjectOfType<CellsGrid>();
		backgroundCellsGrid = FindObjectOfType<BackgroundCellsGrid>();

		var gridSize = new ValueTuple<int, int>(levelDefinition.width, levelDefinition.height);
		var tileSize = new ValueTuple<int, int>(levelDefinition.tilewidth, levelDefinition.tileheight);

		var levelGoalParameters = levelDefinition.levelGoalParameters;
		// The level parameters are read in this order: shortest new row, longest new row,
		// spawn-zone row count and moves between raises. The goal count is the number of rows to
		// destroy.
		minLineLength = levelGoalParameters[0].Value;
		maxLineLength = levelGoalParameters[1].Value;
		spawnCellsZoneRowCount = levelGoalParameters[2].Value;
		targetMoveCountBetweenRaise = levelGoalParameters[3].Value;
		targetDestroyedLinesCount = levelDefinition.levelGoalCounts[0];

		currentDestroyedLinesCount = 0;

		backgroundCellsGrid.Init(gridSize, tileSize, colorIds);
		// The tile size divided by 100 gives the world size of one cell; a tile width of 128 gives
		// 1.28.
		Vector2 itemSize = new Vector2(tileSize.Item1 / 100f, tileSize.Item2 / 100f);
		CreateSpawnCellsZone(itemSize);

		if (savedGameData != null)
		{
			// The restore runs before the goal counter is set up, so the counter starts from the
			// saved destroyed-row count.
			UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
		}

		textGoalController.Init(currentDestroyedLinesCount, targetDestroyedLinesCount);

		// A new game at puzzle level index 1017 starts from a fixed layout of 17 cells in rows 6
		// to 8 instead of a random raise.
		if (savedGameData == null && GlobalPlayerDataProvider.getInstance().globalUserData.puzzleLevelIndex == 1017)
		{
			SpawnBackCells(new GridPosition[] {
				new GridPosition(0, 6),
				new GridPosition(8, 6),
				new GridPosition(1, 7),
				new GridPosition(2, 7),
				new GridPosition(3, 7),
				new GridPosition(4, 7),
				new GridPosition(5, 7),
				new GridPosition(6, 7),
				new GridPosition(7, 7),
				new GridPosition(0, 8),
				new GridPosition(1, 8),
				new GridPosition(3, 8),
				new GridPosition(4, 8),
				new GridPosition(5, 8),
				new GridPosition(6, 8),
				new GridPosition(7, 8),
				new GridPosition(8, 8)
			},
			backCellContainer,
			defaultBackCellId);
		}
		else if (savedGameData == null)
		{
			// A resumed level has its raised rows back from the save.
			RaiseLines();
		}
	}

	public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
	{
		if (multipurposeEvent is GridElementDestroyedEvent)
		{
			var elementDestroyedEvent = multipurposeEvent as GridElementDestroyedEvent;
			// A bonus piece destroyed inside the spawn zone becomes a bonus cell that falls down
			// its column; outside the zone it has no effect here.
			if (cellsGrid.spawner.piecesConfig.IsBonusPiece(elementDestroyedEvent.PieceType))
			{
				var position = elementDestroyedEvent.GridPosition;
				if (position.Row < spawnCellsZoneRowCount)
				{
					var spawnedBackCells = SpawnBackCells(new GridPosition[] { position }, backCellContainer, bonusBackCellId);
					DropBonusCells(spawnedBackCells);
				}
			}
		}

		if (multipurposeEvent is MatchMadeEvent)
		{
			var matchEvent = multipurposeEvent as MatchMadeEvent;
			if (matchEvent.CausedBySwap)
			{
				// Only matched cells inside the spawn zone turn into falling default cells; when
				// there are none, nothing is spawned.
				var cellPositions = matchEvent.MatchCells.Where(x => x.Row < spawnCellsZoneRowCount).ToArray();
				var swapCells = SpawnBackCells(cellPositions, backCellContainer, defaultBackCellId);
				DropBackCells(swapCells);
			}
		}


		if (multipurposeEvent is MoveMadeEvent)
		{
			isMoveMade = true;

			currentMoveCountBetweenRaise++;
		}

		if (multipurposeEvent is GridStateUpdateEvent)
		{
			// With a target of 3, the grid update after the third move raises the rows and resets
			// the count to 0. The end check runs after the raise, so a raise that pushes cells
			// into the spawn zone ends the level at once.
			if (isMoveMade && currentMoveCountBetweenRaise >= targetMoveCountBetweenRaise)
			{
				currentMoveCountBetweenRaise = 0;

				RaiseLines();
			}

			bool isComplete = UpdateGameState();

			if (isComplete)
			{
				return;
			}

			isMoveMade = false;
		}
	}

	private bool UpdateGameState()
	{
		// The smallest occupied row is the highest cell; an empty grid counts as the bottom row.
		var rowArray = backCellContainer.items.Cast<BackCell>().ToArray().Where(x => x != null).Select(x => x.Position.Row);
		int currentRowPos = rowArray.Count() == 0 ? rows - 1 : rowArray.Min();

		// The win check comes first, so clearing the last needed row wins even if cells are in the
		// spawn zone.
		if (currentDestroyedLinesCount >= targetDestroyedLinesCount)
		{
			eventSender.SendEventToListeners(new LevelCompleteEvent(true));

			return true;
		}

		// With a spawn zone of 3, any cell in rows 0 to 2 loses.
		if (currentRowPos < spawnCellsZoneRowCount)
		{
			eventSender.SendEventToListeners(new LevelCompleteEvent(false));

			return true;
		}

		return false;
	}

	private void CreateSpawnCellsZone(Vector2 itemSize)
	{
		spawnBackCellContainer = new GridContainer<BackCell>(new GridPosition(cols, rows), itemSize, transform);

		// Fills the top rows row by row; 9 columns and 3 zone rows give 27 markers.
		var spawnCellsZone = new GridPosition[cols * spawnCellsZoneRowCount];

		int index = 0;
		for (int row = 0; row < spawnCellsZoneRowCount; row++)
		{
			for (int col = 0; col < cols; col++)
			{
				spawnCellsZone[index] = new GridPosition(col, row);

				index++;
			}
		}

		SpawnBackCells(spawnCellsZone, spawnBackCellContainer, spawnBackCellId);
	}
	/// <summary>
	/// Creates one cell of the given id per position, places it and registers it in the given
	/// container. The returned array follows the input order, which callers pass on to a drop.
	/// </summary>
	private BackCell[] SpawnBackCells(GridPosition[] spawnCells, GridContainer<BackCell> backCellContainer, int id)
	{
		var spawnedBackCells = new BackCell[spawnCells.Length];

		foreach (var cell in spawnCells)
		{
			var backCell = backgroundCellsGrid.SpawnBackCell(id);
			backCell.transform.localPosition = backCellContainer.CellToLocalPosition(cell);

			spawnedBackCells[Array.IndexOf(spawnCells, cell)] = backCell;

			backCell.Init(cell, backgroundCellsGrid.config.FindBackCellDataById(id));
			backCellContainer.SetElement(backCell, cell);
		}

		return spawnedBackCells;
	}

	private void DropBackCells(BackCell[] backCells, int? maxDropRowOffset = null)
	{
		// Cells are sorted bottom-most first, so each one lands before the cells above it look for
		// their landing row in the updated container.
		backCells = backCells.OrderBy(x => x.Position.Row).ToArray();
		backCells = backCells.Reverse().ToArray();

		foreach (var dropBackCell in backCells)
		{
			// The cell lands one row above the occupied cell found below it in its column, or on
			// the bottom row, rows - 1, when there is none.
			int finalPosRow = CalculateNormalFinalPosRow(dropBackCell);

			if(maxDropRowOffset != null)
			{
				int currRow = dropBackCell.Position.Row;
				// The clamp keeps a cell from moving up and limits its fall; with an offset of 1,
				// a cell at row 4 that could fall to row 8 stops at row 5.
				finalPosRow = Mathf.Clamp(finalPosRow, currRow, currRow + maxDropRowOffset.Value);
			}

			var position = dropBackCell.Position;
			var finalPos = new GridPosition(position.Column, finalPosRow);

			// The container is updated before the animation starts, so later lookups already see
			// the cell at its landing row; the row check runs when the fall ends.
			backCellContainer.SetElement(null, position);
			dropBackCell.Init(finalPos, new BackCellDefinitionData(dropBackCell.defId, dropBackCell.colorId));
			backCellContainer.SetElement(dropBackCell, finalPos);

			var fallRoute = CalculateBackCellRoute(dropBackCell, position, finalPos);
			dropBackCell.MovementLogic.SetRoute(fallRoute);
			dropBackCell.MovementLogic.StartMoving(() => CheckLine(finalPosRow), RouteMovementDefintion.RouteMovementType.Drop);
		}
	}
	private void DropBonusCells(BackCell[] backCells)
	{
		foreach (var dropBackCell in backCells)
		{
			// Item2 true means the column is solid from its top cell down. The cell then falls to
			// the bottom row without being registered and disappears on arrival.
			var tupleFinalPosRow = CalculateBonusFinalPosRow(dropBackCell);
			var position = dropBackCell.Position;
			var finalPos = new GridPosition(position.Column, tupleFinalPosRow.Item1);

			backCellContainer.SetElement(null, position);
			dropBackCell.Init(finalPos, new BackCellDefinitionData(dropBackCell.defId, dropBackCell.colorId));

			if (!tupleFinalPosRow.Item2)
			{
				backCellContainer.SetElement(dropBackCell, finalPos);
			}

			var fallRoute = CalculateBackCellRoute(dropBackCell, position, finalPos);
			dropBackCell.MovementLogic.SetRoute(fallRoute);

			dropBackCell.Sprite.sortingOrder = overlaySortingOrder;
			dropBackCell.MovementLogic.StartMoving(() =>
			{
				dropBackCell.Sprite.sortingOrder = normalSortingOrder;

				if (tupleFinalPosRow.Item2)
				{
					backgroundCellsGrid.DespawnBackCell(dropBackCell);
				}
				else
				{
					// On a real landing, the bonus cell is replaced by a default cell at the same
					// position, which registers that position again.
					backgroundCellsGrid.DespawnBackCell(dropBackCell);

					SpawnBackCells(new GridPosition[] { finalPos }, backCellContainer, defaultBackCellId);
				}

				CheckLine(tupleFinalPosRow.Item1);
			},
			RouteMovementDefintion.RouteMovementType.Drop);
		}
	}
	/// <summary>
	/// Builds a straight two-point route from the world position of the start cell to that of the
	/// landing cell.
	/// </summary>
	private Route CalculateBackCellRoute(BackCell dropBackCell, GridPosition startPos, GridPosition finalPos)
	{
		var routeSections = new List<RouteSection>();
		routeSections.Add(new RouteSection(backCellContainer.CellToWorldPosition(startPos)));
		routeSections.Add(new RouteSection(backCellContainer.CellToWorldPosition(finalPos)));

		var nextBackCellRoute = new Route(routeSections);
		dropBackCell.MovementLogic.SetRoute(nextBackCellRoute);

		var tailRoute = new Route(routeSections);
		return tailRoute;
	}
	private int CalculateNormalFinalPosRow(BackCell dropBackCell)
	{
		int foundCol = dropBackCell.Position.Column;
		var foundBackCell = backCellContainer.items.Cast<BackCell>().ToArray().Where(x => x != null).FirstOrDefault(x => x.Position.Column == foundCol && x.Position.Row > dropBackCell.Position.Row);

		int finalRow = (foundBackCell == null ? rows : foundBackCell.Position.Row) - 1;

		return finalRow;
	}

	/// <summary>
	/// Returns the landing row and whether to discard the cell. With 9 rows, cells at rows 5, 6 and
	/// 8 and row 7 empty, the result is row 7 and false. An empty bottom row gives row 8 and false,
	/// and a column solid from its top cell down gives row 8 and true.
	/// </summary>
	private (int, bool) CalculateBonusFinalPosRow(BackCell dropBackCell)
	{
		BackCell[] backCellsArray = new BackCell[rows];

		for (int row = 0; row < rows; row++)
		{
			backCellsArray[row] = backCellContainer.GetElement(new GridPosition(dropBackCell.Position.Column, row));
		}

		int finalPosRow = -5000;
		BackCell holeBackCell = null;
		bool isFoundEmptyCell = backCellsArray.Last() == null;

		if (!isFoundEmptyCell)
		{
			// The falling cell is still registered at its start position, so it is skipped when
			// finding the topmost cell; the scan starts one row under that cell.
			int currentOccupiedRow = backCellsArray.OrderBy(x => x?.Position.Row).FirstOrDefault(x => x != null && x != dropBackCell).Position.Row + 1;

			for (int row = currentOccupiedRow; row < rows - 1; row++)
			{
				var nextElement = backCellsArray[row + 1];
				var currentElement = backCellsArray[row];

				// The last gap found is kept, so the landing row becomes the deepest empty row
				// under the top cell.
				if (currentElement == null)
				{
					holeBackCell = nextElement;
				}
			}

			if (holeBackCell == null)
			{
				finalPosRow = rows;
			}
			else
			{
				finalPosRow = holeBackCell.Position.Row;
			}
		}
		else
		{
			finalPosRow = rows;
		}

		finalPosRow--;
		return (finalPosRow, holeBackCell == null && !isFoundEmptyCell);
	}
	private void CheckLine(int row)
	{
		// A row is full when its registered cells number as many as the columns.
		if (backCellContainer.items.Cast<BackCell>().ToArray().Where(x => x != null).Where(x => x.Position.Row == row).ToArray().Length == cols)
		{
			DestroyLine(row);
		}
	}
	private void DestroyLine(int row)
	{
		foreach (var backCell in backCellContainer.items.Cast<BackCell>().ToArray().Where(x => x != null).Where(x => x.Position.Row == row))
		{
			backgroundCellsGrid.DespawnBackCell(backCell);
		}

		// The cells above the removed row fall at most one row, closing the gap it leaves.
		var backCellsForDrop = backCellContainer.items.Cast<BackCell>().ToArray().Where(x => x != null).Where(x => x.Position.Row < row).ToArray();
		DropBackCells(backCellsForDrop, 1);

		currentDestroyedLinesCount++;
		textGoalController.UpdateCurrentCount();
	}

	private void RaiseLines()
	{
		// The shift runs first so the bottom row is free for the new random row.
		RaiseLinesByOne();
		SpawnBackCellRandomLine();
	}

	//Увеличить высоту столбцов на одну единицу
	public void RaiseLinesByOne()
	{
		// The loop runs over a snapshot array, so moving cells in the container does not disturb
		// it; each cell starts its rise animation and is registered again at row - 1.
		foreach (var backCell in backCellContainer.items.Cast<BackCell>().ToArray().Where(x => x != null))
		{
			var position = backCell.Position;

			var routeSections = new List<RouteSection>();
			var routeSection1 = new RouteSection(backCellContainer.CellToWorldPosition(position));
			routeSections.Add(routeSection1);


			var nextBackCellPosition = new GridPosition(position.Column, position.Row - 1);
			var routeSection2 = new RouteSection(backCellContainer.CellToWorldPosition(nextBackCellPosition));
			routeSections.Add(routeSection2);

			var nextBackCellRoute = new Route(routeSections);
			backCell.MovementLogic.SetRoute(nextBackCellRoute);
			backCell.MovementLogic.StartMoving(() => { }, RouteMovementDefintion.RouteMovementType.Raise);

			backCellContainer.SetElement(null, backCell.Position);
			backCell.Init(nextBackCellPosition, new BackCellDefinitionData(backCell.defId, backCell.colorId));
			backCellContainer.SetElement(backCell, nextBackCellPosition);
		}
	}

	public void SpawnBackCellRandomLine()
	{
		int spawnBackCellRow = rows - 1;
		// Random.Range with ints excludes the upper bound, hence the + 1; a minimum of 5 and a
		// maximum of 7 picks 5, 6 or 7 before the clamp to the column count.
		int spawnCellCount = UnityEngine.Random.Range(minLineLength, maxLineLength + 1);
		spawnCellCount = Mathf.Clamp(spawnCellCount, 0, cols);

		var backCellDataForSpawn = backgroundCellsGrid.config.FindBackCellDataById(defaultBackCellId);
		// Columns are drawn from 0 to cols - 2, so the rightmost column stays empty and a new row
		// is never full; with 9 columns, at most 8 cells appear.
		var cellsToSpawnForDefault = SortUtils.OrderRandomly(Enumerable.Range(0, cols - 1)).Take(spawnCellCount).ToArray();

		foreach (var cell in cellsToSpawnForDefault)
		{
			var backCell = backgroundCellsGrid.SpawnBackCell(backCellDataForSpawn.defintionId);
			var createdPosition = new GridPosition(cell, spawnBackCellRow);

			backCell.transform.localPosition = backCellContainer.CellToLocalPosition(createdPosition);
			backCell.Init(createdPosition, backCellDataForSpawn);
			backCellContainer.SetElement(backCell, createdPosition);
		}
	}
}
