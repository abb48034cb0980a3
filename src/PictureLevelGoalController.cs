/*
 * Runs a picture-puzzle level goal. A texture is cut into 3x3 square pieces, and each piece is
 * drawn on a back cell at the centre of a 3x3 block of the board. A fresh level shuffles the
 * pieces so none starts on its own spot. Init builds the main grid, spawns pieces either fresh or
 * from saved parameters, and then builds a small grayscale copy that mirrors their positions and
 * selection. In ReceiveEvent, the first match after a move either selects a piece or swaps it with
 * the selected one, on both grids. Pieces on their goal spot become Disabled, and the level
 * completes once every main-grid piece is Disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PictureLevelGoalController : LevelGoalsController
{
      [SerializeField]
      private PictureLevelGoalConfig config;
      [SerializeField] private BackgroundCellsGrid duplicateBackCellsGridPrefab;
      private BackgroundCellsGrid backgroundCellsGrid;

      private int backCellId;

      /// <summary>
      /// Back cell definition id for the preview grid's pieces; the main grid spawns its pieces
      /// with backCellId instead.
      /// </summary>
      private int backCellIdSmall = 11;
      private int imageId;

      private BackgroundCellsGrid duplicateBackCellsGrid;

      /// <summary>
      /// Main-grid pieces in spawn order, with column index outer and row index inner.
      /// SavedParameters writes positions in this order and SpawnPictures consumes them in the same
      /// order.
      /// </summary>
      private List<PartPicture> partPictures = new List<PartPicture>();
      private List<PartPicture> duplicatePartPictures = new List<PartPicture>();


      /// <summary>
      /// Cleared when a match is handled and set again by GridStateUpdateEvent, so at most one
      /// match per move changes the puzzle.
      /// </summary>
      private bool isAvailableSwap = true;
      /// <summary>
      /// Set by MoveMadeEvent, so matches that arrive before any player move are ignored; cleared
      /// again with the next GridStateUpdateEvent.
      /// </summary>
      private bool isMoveMade = false;
      
      /// <summary>
      /// Recomputed on every read by scanning the list; null while no piece is selected.
      /// </summary>
      private PartPicture selectedPartPicture => partPictures.FirstOrDefault(x => x.state == PartPicture.State.Selected);
      private PartPicture duplicateSelectedPartPicture => duplicatePartPictures.FirstOrDefault(x=>x.state == PartPicture.State.Selected);

      /// <summary>
      /// Must run after partPictures exist, because it copies their current positions and selection
      /// into the preview.
      /// </summary>
      private void SpawnDuplicateBackCellsGrid((int, int) gridSize, (int, int) tileSize, int[] colorIds)
      {
            duplicateBackCellsGrid = Instantiate(duplicateBackCellsGridPrefab, transform)
                  .GetComponent<BackgroundCellsGrid>();
            duplicateBackCellsGrid.Init(gridSize, tileSize, colorIds);
            // Positions are listed in partPictures order, so each preview piece lands where its
            // main-grid counterpart sits.
            var curPositions =
                  partPictures.Select(x => x.centerBackCell.Position).ToList();
            SpawnPictures(duplicateBackCellsGrid,out duplicatePartPictures, backCellIdSmall, curPositions);
            if (selectedPartPicture != null)
            {
                  // The preview piece at the same position as the selected main piece is selected
                  // too, so both grids show the same selection.
                  var select = duplicatePartPictures.FirstOrDefault(x => x.centerBackCell.Position ==
                                                                        selectedPartPicture.centerBackCell.Position);
                  select.SetState(PartPicture.State.Selected);
            }

            // Preview cells get the grayscale material, and their sprites are drawn regardless of
            // any SpriteMask.
            foreach (var backCell in duplicateBackCellsGrid.GetComponentsInChildren<BackCell>())
            {
                  var spriteRenderer = backCell.Sprite;
                  var overlaySpriteRenderer = backCell.OverlaySprite;
                  spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
                  spriteRenderer.material =
                        Resources.Load("GrayscaleSpriteMat", typeof(Material)) as Material;
                  overlaySpriteRenderer.maskInteraction = SpriteMaskInteraction.None;
            }

            // Also clears mask interaction on every other child SpriteRenderer, including the
            // piece sprites.
            foreach (var spriteRenderer in duplicateBackCellsGrid.GetComponentsInChildren<SpriteRenderer>())
            {
                  spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
            }

            // Preview pieces get their own overlay colour set, starting with black at 30% alpha.
            foreach (var partPicture in duplicatePartPictures)
            {
                  partPicture.ChangeStateOverlayColors(
                   ColorUtils.SetAlpha(Color.black, 0.3f),
                        new Color(),
                        ColorUtils.SetAlpha(Color.white, 0));
            }

            // Shrinks the preview to a third of its spawned scale.
            duplicateBackCellsGrid.transform.localScale/=3;
      }

      /// <summary>
      /// Saves two strings: each piece's "column:row" joined by '-', then the selected piece's
      /// "column:row". For example, pieces at (4,1) and (1,7) with (1,7) selected give "4:1-1:7"
      /// and "1:7".
      /// </summary>
      protected override string[] SavedParameters
      {
            get
            {
                  string partPositions = string.Join("-", partPictures
                        .Select(x => string.Join(":", new[]
                        {
                              string.Format("{0}", x.centerBackCell.Position.Column),
                              string.Format("{0}", x.centerBackCell.Position.Row)
                        })));

                  // With no selection both formatted values are null, which string.Format writes
                  // as empty text, so the result is ":".
                  string selectedPosition = string.Join(":", new[]
                  {
                        string.Format("{0}", selectedPartPicture?.centerBackCell.Position.Column),
                        string.Format("{0}", selectedPartPicture?.centerBackCell.Position.Row)
                  });
                  return new[]{partPositions, selectedPosition};
            }
            set
            {
                  SetLevelGoalParameters(value);
            }
      }

      public override void SetLevelGoalParameters(string[] value)
      {
            // Parsed positions keep the saved order, and SpawnPictures hands them out in that same
            // loop order, so each piece returns to its saved spot.
            var gridPositions = value[0].Split('-')
                  .Select(x =>
                  {
                        var curPos = x.Split(':');
                        return new GridPosition(Int32.Parse(curPos[0]), Int32.Parse(curPos[1]));
                  });

            var selectedPicPos = value[1].Split(':');

            // The main grid pools only backCellId, as on a fresh start.
            SpawnPictures(backgroundCellsGrid, out partPictures, backCellId, gridPositions.ToList());

            // A saved ":" splits into two empty parts, so no piece is selected.
            if (selectedPicPos[0]!=String.Empty)
            {
                  var selectedPicturePos = new GridPosition(Int32.Parse(selectedPicPos[0]), Int32.Parse(selectedPicPos[1]));

                  var selectedPicture = partPictures.FirstOrDefault(x => x.centerBackCell.Position == selectedPicturePos);
                  // Selection is applied after SpawnPictures, whose final state pass would
                  // otherwise overwrite it.
                  selectedPicture.SetState(PartPicture.State.Selected);
            }
      }

      public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
      {
            base.Init(levelDefinition, savedGameData, isLiteAdventureMode);

            // The first goal parameter picks the image from config.
            imageId = levelDefinition.levelGoalParameters[0].Value;

            backgroundCellsGrid = FindObjectOfType<BackgroundCellsGrid>();

            (int, int) gridSize = (levelDefinition.width, levelDefinition.height);
            (int, int) tileSize = (levelDefinition.tilewidth, levelDefinition.tileheight);

            // The grid is initialised before any piece is spawned into its container.
            backgroundCellsGrid.Init( gridSize, tileSize, new[]{backCellId});

            // A saved game restores pieces from the stored parameters instead of shuffling them.
            if (savedGameData != null)
            {
                  UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
            }
            else
            {
                  SpawnPictures(backgroundCellsGrid, out partPictures, backCellId);
            }

            // Built last so it can copy the main pieces already placed.
            SpawnDuplicateBackCellsGrid(gridSize, tileSize, new[]{backCellIdSmall});
      }

      public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
      {
      if (multipurposeEvent is MatchMadeEvent)
            {
                  // Only the first match after a player move is handled; later matches wait for
                  // the next GridStateUpdateEvent and another move.
                  if (!isAvailableSwap||!isMoveMade)
                        return;
                  
                  
                  isAvailableSwap = false;
                  

                  var matchMadeEvent = multipurposeEvent as MatchMadeEvent;

                  Swap swap = matchMadeEvent.CausedSwap;
                  // Orients the swap so that "to" is a cell of the match. TrySwapPictures then
                  // prefers the piece on the matched cell and falls back to the other swapped
                  // cell.
                  if (!matchMadeEvent.MatchCells.Contains(swap.to))
                  {
                        swap = new Swap(swap.to, swap.from);
                  }

                  // selectedPartPicture is read here, before this swap changes any states.
                  TrySwapPictures(backgroundCellsGrid, swap, partPictures, selectedPartPicture);
                  
                  // The same swap is applied to the preview so it keeps mirroring the main grid.
                  TrySwapPictures(duplicateBackCellsGrid, swap, duplicatePartPictures, duplicateSelectedPartPicture);
            }

            if (multipurposeEvent is MoveMadeEvent)
            {
                  isMoveMade = true;
            }

            if (multipurposeEvent is GridStateUpdateEvent)
            {
                  // The grid has settled, so the next move may swap again and the win is
                  // rechecked.
                  isAvailableSwap = true;
                  isMoveMade = false;
                  CheckWin();
            }
      }

      private void CheckWin()
      {
            // Only the main grid decides the win.
            if (partPictures.All(x => x.state == PartPicture.State.Disabled))
            {
                  eventSender.SendEventToListeners(new LevelCompleteEvent(true));
            }
      }

      private void CheckPictureStates(List<PartPicture> partPictures)
      {
            foreach (var partPicture in partPictures)
            {
                  partPicture.SetState(partPicture.IsGoalPos ? PartPicture.State.Disabled : PartPicture.State.Available);
            }
      }

      private void TrySwapPictures(BackgroundCellsGrid backgroundCellsGrid, Swap swap, List<PartPicture> partPictures, PartPicture selectedPartPicture)
      {
            // Looks for an available piece at the swap's "to" cell, then at its "from" cell; when
            // neither exists, the match does nothing.
            PartPicture availablePartPicture =
            partPictures.FirstOrDefault(x => x.IsAvailable && x.ComparePos(new[] { swap.to }));
            
            if (availablePartPicture == null)
            {
                  availablePartPicture = 
                        partPictures.FirstOrDefault(x => x.IsAvailable && x.ComparePos(new[] { swap.from }));
            }

            if (availablePartPicture == null)
                  return;

            // With nothing selected, the matched piece becomes the selection, and a later match
            // swaps with it.
            if (selectedPartPicture == null)
            {
                  availablePartPicture.SetState(PartPicture.State.Selected);
                  return;
            }


            var selectedBackCell = selectedPartPicture.centerBackCell;
            var availableBackCell = availablePartPicture.centerBackCell;

            // Exchanges the two pieces' cells. States are then refreshed from the new positions,
            // which ends the selection and disables any piece now on its goal spot.
            backgroundCellsGrid.SwapBackCells(selectedBackCell, availableBackCell);
            selectedPartPicture.SetState(selectedPartPicture.IsGoalPos ? PartPicture.State.Disabled : PartPicture.State.Available);
            availablePartPicture.SetState(availablePartPicture.IsGoalPos ? PartPicture.State.Disabled : PartPicture.State.Available);
      }

      /// <summary>
      /// Cuts a texture into nine equal tiles, column by column and top to bottom within each
      /// column. Texture y runs up from the bottom, so for a 300x300 texture, i=0 and j=0 read a
      /// 100x100 block from x=0, y=200, the top-left tile.
      /// </summary>
      private Texture2D[] GetPartPicturesByTexture(Texture2D texture2D)
      {
            var texture2Ds = new List<Texture2D>();
            int division = 3;

            for (int i = 0; i < division; i++)
            {
                  for (int j = 0; j < division; j++)
                  {
                        int width = texture2D.width / division;
                        int height = texture2D.height / division;
                        Texture2D newTex = new Texture2D(width, height);
                        newTex.filterMode = FilterMode.Point;

                        int newX = width * i;
                        int newY = texture2D.height - height * (j + 1);
                        var pixels = texture2D.GetPixels(newX, newY, width, height);

                        newTex.SetPixels(pixels);
                        newTex.Apply();
                        texture2Ds.Add(newTex);
                  }
            }

            return texture2Ds.ToArray();
      }

      private void SpawnPictures(BackgroundCellsGrid backgroundCellsGrid, out List<PartPicture> partPicturesList,int backgroundCellId, List<GridPosition> spawnPositions = null)
      {
            var backCellContainer = backgroundCellsGrid.backCellContainer;
            var backCellData = backgroundCellsGrid.config.FindBackCellDataById(backgroundCellId);
            Texture2D texture = config.FindImageById(imageId);
            
            int pictureIndex = 0;
            var partPicturesCache = new List<PartPicture>();

            // Without saved positions, a fresh shuffle is generated.
            if(spawnPositions==null)
            spawnPositions = ConfigureSpawnPositions(backCellContainer);

            // Piece size comes from the width alone, so every source rect is square.
            int partPictureSize = texture.width / 3;
            // i and j step through 1, 4, 7 and so on, the centres of 3x3 blocks, and each centre
            // gets one piece.
            for (int i = 1; i < backCellContainer.Size.Column; i+=3)
            {
                  for (int j = 1; j < backCellContainer.Size.Row; j+=3)
                  {
                        var backCell = backgroundCellsGrid.SpawnBackCell(backCellData.defintionId);
                        // (i-1)/3 picks the tile column, and 2-(j-1)/3 flips the row because
                        // texture y grows upward. With a 300-pixel texture, i=4 and j=7 give a
                        // rect at x=100, y=0, the bottom-middle tile.
                        var sprite = Sprite.Create(texture,
                              new Rect(partPictureSize * ((i-1) / 3), partPictureSize * (2 - ((j-1) / 3)), partPictureSize, partPictureSize),
                              new Vector2(0.5f, 0.5f));

                        backCell.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = sprite;

                        // The centre (i, j) is the piece's goal position; spawnPosition is where
                        // it actually starts.
                        var partPicturePosition = new GridPosition(i, j);

                        // Takes the first remaining position, which is removed below, so positions
                        // are consumed in loop order.
                        var spawnPosition = spawnPositions.First();

                        backCell.transform.localPosition = backCellContainer.CellToLocalPosition(spawnPosition);

                        backCell.Init(spawnPosition, backCellData);
                        
                        backCellContainer.SetElement(backCell, spawnPosition);

                        PartPicture partPicture = new PartPicture(backCell, partPicturePosition);
                        
                        spawnPositions.Remove(spawnPosition);
                        
                        partPicturesCache.Add(partPicture);

                        pictureIndex++;
                  }
            }

            partPicturesList = partPicturesCache;
            
            // States are derived from positions only after all pieces are placed.
            CheckPictureStates(partPicturesList);
      }

      /// <summary>
      /// Builds the block-centre positions in the same order SpawnPictures walks them, then
      /// shuffles until no position keeps its original index, so no piece starts on its goal spot.
      /// </summary>
      private List<GridPosition> ConfigureSpawnPositions(GridContainer<BackCell> backCellContainer)
      {
            var defaultSpawnPositions = new List<GridPosition>();

            for (int i = 1; i < backCellContainer.Size.Column; i += 3)
            {
                  for (int j = 1; j < backCellContainer.Size.Row; j += 3)
                  {
                        defaultSpawnPositions.Add(new GridPosition(i, j));
                  }
            }

            var spawnPositions = new List<GridPosition>();
            spawnPositions.AddRange(defaultSpawnPositions);

            // Thirty shuffles come first, and the loop below reshuffles until every position has
            // moved. For example, [(1,1),(1,4),(4,1),(4,4)] reordered to [(1,4),(1,1),(4,4),(4,1)]
            // passes.
            for (int i = 0; i < 30; i++)
            {
                  spawnPositions = spawnPositions.OrderBy(x => Random.Instance.Next()).ToList();
            }

            while (!spawnPositions.All(x => spawnPositions.IndexOf(x) != defaultSpawnPositions.IndexOf(x)))
            {
                  spawnPositions = spawnPositions.OrderBy(x => Random.Instance.Next()).ToList();
            }

            return spawnPositions;
      }
}
