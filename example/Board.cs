using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>The board's commands: the mouse on a cell through the camera, and the board as rows of piece ids and of what covers them.</summary>
    public static class Board
    {
        private static CellsGrid Grid => UnityEngine.Object.FindObjectOfType<CellsGrid>() ?? throw new InvalidOperationException("No board is loaded");

        private static Vector3 ScreenPoint(CellsGrid grid, int col, int row)
        {
            var position = new GridPosition(col, row);
            if (!position.WithinBounds(grid.CellsContainer.Size))
            {
                throw new ArgumentException("No cell " + col + " " + row);
            }
            return Camera.main.WorldToScreenPoint(grid.CellsContainer.CellToWorldPosition(position));
        }

        public static void Tap(int col, int row)
        {
            Vector3 point = ScreenPoint(Grid, col, row);
            Input.Queue(KeyCode.Mouse0, true, point);
            Program.Play(Program.FrameTime);
            Input.Queue(KeyCode.Mouse0, false, point);
            Program.Play(Program.FrameTime);
        }

        /// <summary>A press on the cell, a drag toward its neighbour and the release there.</summary>
        public static void Swipe(int col, int row, string direction)
        {
            CellsGrid grid = Grid;
            Vector3 start = ScreenPoint(grid, col, row);
            // A cell's width, measured toward a neighbour that the board has.
            Vector3 cell = ScreenPoint(grid, col + 1 < grid.CellsContainer.Size.Column ? col + 1 : col - 1, row) - start;
            float step = Math.Abs(cell.x);
            Vector3 offset;
            switch (direction)
            {
                case "left": offset = new Vector3(-step, 0f); break;
                case "right": offset = new Vector3(step, 0f); break;
                case "up": offset = new Vector3(0f, step); break;
                case "down": offset = new Vector3(0f, -step); break;
                default: throw new ArgumentException("No direction " + direction);
            }
            Program.MouseDrag(start, start + offset * 0.5f, start + offset);
        }

        /// <summary>
        /// A row of piece ids per board row, top first; '.' is an empty cell, and a piece that is
        /// moving or being destroyed has a '*'.
        /// </summary>
        public static void Show()
        {
            CellsGrid grid = UnityEngine.Object.FindObjectOfType<CellsGrid>();
            if (grid == null || grid.CellsContainer == null)
            {
                // A board that has stopped at a level's end still shows its back cells.
                ShowBackCells();
                return;
            }
            GridPosition size = grid.CellsContainer.Size;
            Console.WriteLine("board " + grid.ActiveState);
            for (int row = 0; row < size.Row; row++)
            {
                var line = new StringBuilder("board");
                for (int col = 0; col < size.Column; col++)
                {
                    Cell cell = grid.GetCell(new GridPosition(col, row));
                    Piece piece = cell.AssignedPiece;
                    if (cell.IsHole)
                    {
                        line.Append("  #");
                        continue;
                    }
                    if (piece == null)
                    {
                        line.Append("  .");
                        continue;
                    }
                    GridElementStatus status = piece.State.Status;
                    bool busy = status.IsSwapping || status.IsDropping || status.IsDestroying;
                    line.Append(' ').Append(piece.GetDefinitionData().DefintionId.ToString().PadLeft(busy ? 1 : 2)).Append(busy ? "*" : "");
                }
                Console.WriteLine(line);
            }
            ShowCovers(grid, size);
            ShowBackCells();
        }

        /// <summary>When a goal has put back cells behind the board, a row per board row of their ids; '.' where there is none.</summary>
        private static void ShowBackCells()
        {
            GridContainer<BackCell> backCells = UnityEngine.Object.FindObjectOfType<BackgroundCellsGrid>()?.backCellContainer;
            if (backCells == null)
            {
                return;
            }
            for (int row = 0; row < backCells.Size.Row; row++)
            {
                var line = new StringBuilder("back");
                for (int col = 0; col < backCells.Size.Column; col++)
                {
                    BackCell cell = backCells.GetElement(new GridPosition(col, row));
                    line.Append(' ').Append(cell == null ? " ." : cell.defId.ToString().PadLeft(2));
                }
                Console.WriteLine(line);
            }
        }

        /// <summary>
        /// When an attachment covers a piece, a row per board row of what covers each cell: its id
        /// and, for one that takes damage, its health after a colon; '.' where nothing does.
        /// </summary>
        private static void ShowCovers(CellsGrid grid, GridPosition size)
        {
            var rows = new StringBuilder();
            bool covered = false;
            for (int row = 0; row < size.Row; row++)
            {
                rows.Append("cover");
                for (int col = 0; col < size.Column; col++)
                {
                    GridElementAttachment top = grid.GetCell(new GridPosition(col, row)).AssignedPiece?.GetAttachments().LastOrDefault();
                    covered |= top != null;
                    rows.Append(' ').Append(top == null ? " ." : top.GetDefinitionData().DefintionId
                        + (top.damageableComponent != null ? ":" + top.damageableComponent.RemainingHealth() : ""));
                }
                rows.AppendLine();
            }
            if (covered)
            {
                Console.Write(rows);
            }
        }
    }
}
