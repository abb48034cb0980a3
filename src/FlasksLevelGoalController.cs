/*
 * Runs a picture-reveal level goal. A goal image is cut into tiles that become back cells on the
 * main grid and, scaled down, on a duplicate grid used as a preview. When a flask piece (type 50
 * to 59) is destroyed, the back cells in a cross around it are cleared after a delay, and their
 * preview copies dissolve away. The goal is won when the main grid has no back cells left.
 * Destroyed positions are saved as a string and replayed on load. MaybeGetSpecialPieceIdEvent
 * decides when new flasks appear, based on uncleared cells and nearby flasks. Init must fill both
 * grids before saved state or later events touch them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EventSystem;
using UnityEngine;

public class FlasksLevelGoalController : LevelGoalsController
{
    [SerializeField] private GameObject duplicateBackCellsGridPrefab;

    private BackgroundCellsGrid duplicateBackCellsGrid;
    [SerializeField] private FlasksLevelGoalConfig config;

    [SerializeField] private DamageEffectDefinition crossPatern;
    private BackgroundCellsGrid backgroundCellsGrid;
    private List<GridPosition> destroyedCells = new List<GridPosition>();
    private int[] flaskIdsRange;
    /// <summary>
    /// Definition ids of the main and duplicate grid cells; each grid gets a pool only for its own
    /// id.
    /// </summary>
    private int backCellId = 9;
    private int backCellSmallId = 10;
    /// <summary>
    /// Goes up for each flask handed out by MaybeGetSpecialPieceIdEvent and down for each flask
    /// destruction event; it is not part of the saved parameters.
    /// </summary>
    private int countFlasks = 0;
    /// <summary>
    /// Overwritten by the level's second goal parameter in Init.
    /// </summary>
    private int maxCountFlasks = 20;
    public Material dissolveMaterial;

    private GridPosition gridSize = new GridPosition(9, 9);
    public GrayscaleLevelGoalImage levelGoalFrame;
    private AnimationEventForwarder duplicateGridAnimationEventForwarder;
    private SpriteRenderer duplicateGridPreviewImage;
    /// <summary>
    /// Divided by the image's larger side to scale the duplicate grid, so an image 5 tiles wide
    /// gives a scale of 0.4.
    /// </summary>
    private float scaleFactor = 2f;
    private DissolveEffect itemDissolveEffect;
    private Animator duplicateGridAnimator;
    private Sprite completeSprite;
    private CellsGrid grid;

    private void SpawnDuplicateBackCellsGrid((int, int) gridSize, (int, int) tileSize, int[] colorIds, float gridScale)
    {
        // The duplicate grid and the preview renderer are searched in children, while the
        // animation forwarder and animator must sit on the instantiated root.
        var backgroundCellsGrid = Instantiate(duplicateBackCellsGridPrefab, transform);
        duplicateBackCellsGrid = backgroundCellsGrid.GetComponentInChildren<BackgroundCellsGrid>();
        duplicateGridPreviewImage = backgroundCellsGrid.GetComponentInChildren<SpriteRenderer>();
        duplicateGridAnimationEventForwarder = backgroundCellsGrid.GetComponent<AnimationEventForwarder>();
        duplicateGridAnimator = backgroundCellsGrid.GetComponent<Animator>();

        duplicateBackCellsGrid.Init(gridSize, tileSize, colorIds);
        duplicateBackCellsGrid.transform.localScale = Vector3.one * (scaleFactor / gridScale);
        duplicateGridPreviewImage.transform.localScale = Vector3.one * (scaleFactor / gridScale);
        
        // The listener ties the duplicate grid's visibility to animation events. ShowPage swaps
        // the preview image for the live tile grid, and HidePage dissolves the goal image, which
        // may not exist, hence the null check.
        duplicateGridAnimationEventForwarder.callback.AddListener((string animationName) =>
        {
            if (animationName == "ShowPage")
            {
                duplicateBackCellsGrid.gameObject.SetActive(true);
                duplicateGridPreviewImage.gameObject.SetActive(false);
            }

            if (animationName == "HidePage")
            {
                itemDissolveEffect?.SetValueOverTime(1f, 0.75f);
            }
        });
    }

    protected override string[] SavedParameters
    {
        get
        {
            // Writes positions as "column:row" joined by '-', so (3,4) and (5,4) become "3:4-5:4";
            // an empty list gives an empty string.
            string str = string.Join("-", destroyedCells.Select(x => $@"{string.Join(":",$@"{x.Column}", $@"{x.Row}")}"));
            return new[] { str };
        }
        set
        {
            SetLevelGoalParameters(value);
        }
    }

    public override void SetLevelGoalParameters(string[] value)
    {
        // An empty string, as saved when nothing was destroyed, means nothing needs restoring.
        if (value[0] == string.Empty)
            return;

        string[] savedFlaksFromBackground = value[0].Split('-');
        // A deferred query, so the strings are parsed again for each Contains call; the ToList
        // below runs the whole filter before any cell is despawned.
        var despawnPositions = savedFlaksFromBackground.Select(x =>
        {
            var pos = x.Split(':');
            GridPosition gridPos = new GridPosition(int.Parse(pos[0]), int.Parse(pos[1]));
            return gridPos;
        });

        var replacedBackCells = backgroundCellsGrid.backCellContainer.items.Cast<BackCell>()
            .Where(x => x != null && despawnPositions.Contains(x.Position));
        // DespawnBackCells also adds the positions to destroyedCells again and dissolves the
        // duplicates, so restored state saves the same way next time.
        DespawnBackCells(replacedBackCells.ToList());
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);
        transform.localPosition = Vector3.zero;

        backgroundCellsGrid = FindObjectOfType<BackgroundCellsGrid>();
        // Only the main cell id gets a pool on this grid.
        backgroundCellsGrid.Init((gridSize.Row, gridSize.Column), (90, 90), new int[] { backCellId });

        var levelGoalParameters = levelDefinition.levelGoalParameters;
        // The first goal parameter picks the goal data, and the second sets the flask cap.
        var id = levelGoalParameters[0].Value;

        var flasksGoalData = config.FindDataById(id);
        maxCountFlasks = levelGoalParameters[1].Value;
        flaskIdsRange = new int[levelDefinition.elementsId.Length];
        for (int i = 0; i < levelDefinition.elementsId.Length; i++)
        {
            // Adding 50 to the element ids gives flask piece ids, so element 3 becomes 53; that
            // puts them in the 50 to 59 range that ReceiveEvent and MaybeGetSpecialPieceIdEvent
            // check.
            flaskIdsRange[i] = levelDefinition.elementsId[i] + 50;
        }

        InitGoalImage();
        
        SpawnImage(backgroundCellsGrid, flasksGoalData, backCellId, true);

        var largerImageSide = Mathf.Max(flasksGoalData.sizeImage.x, flasksGoalData.sizeImage.y);
        // The larger image side shrinks the duplicate grid so the whole image fits the preview
        // frame.
        SpawnDuplicateBackCellsGrid((gridSize.Row, gridSize.Column), (90, 90), new int[] { backCellSmallId }, largerImageSide);
        SpawnImage(duplicateBackCellsGrid, flasksGoalData, backCellSmallId, false);
        
        duplicateGridPreviewImage.sprite = flasksGoalData.backgroundOverlayImage;
        completeSprite = flasksGoalData.backgroundImage;
        InitDissolveEffects(flasksGoalData);
        
        // Kept hidden until the ShowPage animation event turns it on.
        duplicateBackCellsGrid.gameObject.SetActive(false);
        
        // Comes after both grids and their dissolve effects exist, because replaying positions
        // despawns cells from both.
        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }

        // MaybeGetSpecialPieceIdEvent reads this grid, so it must be set before pieces spawn after
        // the first fill.
        grid = FindObjectOfType<CellsGrid>();
    }

    public override void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is GridElementDestroyedEvent)
        {
            var destroyedEvent = multipurposeEvent as GridElementDestroyedEvent;

            // Integer division picks the 50 to 59 range: 57 / 10 is 5 and passes, 61 / 10 is 6 and
            // returns.
            if (destroyedEvent.PieceType / 10 != 5)
                return;
            countFlasks--;

            var centerPos = destroyedEvent.GridPosition;

            // The back cells are cleared 0.8 seconds after the flask is destroyed.
            DespawnCrossByPos(centerPos, 0.8f);
            ShowEffectEvent eventData = new ShowEffectEvent(destroyedEvent.GridPosition, destroyedEvent.PieceType);
            eventSender.SendEventToListeners(eventData);
        }

        if (multipurposeEvent is GridStateUpdateEvent)
        {
            // Any grid state change re-checks the win, which also covers clears made by other
            // paths.
            CheckWin();
        }
    }

    private void DespawnCrossByPos(GridPosition centerPos, float delay)
    {
        // Cross offsets come from the damage pattern's source origins around the destroyed
        // position, and the center is added on top.
        var cellsForDespawn = crossPatern.damageSources.Select(x => centerPos + x.originPosition).ToList();

        cellsForDespawn.Add(centerPos);

        List<BackCell> backCells = new List<BackCell>();

        foreach (var cell in cellsForDespawn)
        {
            // Positions outside the 9 by 9 grid are skipped, so crosses near an edge clear fewer
            // cells.
            if (cell.WithinBounds(gridSize))
            {
                var backCell = backgroundCellsGrid.backCellContainer.GetElement(cell);
                if (backCell != null)
                    backCells.Add(backCell);
            }
        }

        // The lambda is async void inside the Task, so RunSynchronously returns at the first
        // await, and the despawn and win check run after the delay on the captured context. The
        // cells are collected now, and DespawnBackCells skips any that moved away in the meantime.
        Task t = new Task(async () =>
        {
            await Task.Delay((int)(delay * 1000));

            DespawnBackCells(backCells);
            CheckWin();
        });

        t.RunSynchronously();
    }

    private void DespawnBackCells(List<BackCell> backCells)
    {
        foreach (var backCell in backCells)
        {
            // A cell in two overlapping crosses is despawned by the first one only.
            if (backgroundCellsGrid.backCellContainer.GetElement(backCell.Position) != backCell)
                continue;
            // The position is recorded before the cell goes back to the pool, because
            // DespawnBackCell does not change Position.
            destroyedCells.Add(backCell.Position);
            backgroundCellsGrid.DespawnBackCell(backCell);
            // Relies on the duplicate grid having a tile at the same position, which holds because
            // SpawnImage fills both grids from the same size and offset.
            var duplicateBackCell = duplicateBackCellsGrid.backCellContainer.GetElement(backCell.Position);
            var itemSprite = duplicateBackCell.Sprite;
            var dissolveEffect = itemSprite.GetComponent<DissolveEffect>();
            // The duplicate dissolves over 1.5 and only returns to its pool in the completion
            // callback.
            dissolveEffect.SetValueOverTime(0, 1.5f, () => { duplicateBackCellsGrid.DespawnBackCell(duplicateBackCell);});
        }
    }

    private void CheckWin()
    {
        // isGoalCompleted makes the win fire once, even though both the delayed despawn and
        // GridStateUpdateEvent call this.
        if (!isGoalCompleted && backgroundCellsGrid.backCellContainer.items.Cast<BackCell>().All(x => x == null))
        {
            isGoalCompleted = true;
            // The preview switches to the finished image and hides the tile grid before the Hide
            // animation plays.
            duplicateGridPreviewImage.sprite = completeSprite;
            duplicateGridPreviewImage.gameObject.SetActive(true);
            duplicateBackCellsGrid.gameObject.SetActive(false);
            duplicateGridAnimator.SetTrigger("Hide");
            eventSender.SendEventToListeners(new LevelCompleteEvent(isPlayerWin: true));
        }
    }

    /// <summary>
    /// Lays the goal image's tiles column by column: i runs over x and j over y, the same order
    /// GetPartPicturesByTexture produces, so tileIndex matches the tile for (i, j). Each tile goes
    /// to (i + offsetX, j + offsetY). At the middle tile, for example (2, 1) in a 5 by 3 image, a
    /// full background image is also added there. That image uses a layer and sorting order that
    /// depend on whether it is the main grid (-3) or the duplicate (10).
    /// </summary>
    private void SpawnImage(BackgroundCellsGrid backgroundCellsGrid, FlasksLevelGoalData goalData, int cellId, bool onGrid)
    {
        var gridCont = backgroundCellsGrid.backCellContainer;
        var imageBackCellDefinitionData = backgroundCellsGrid.config.FindBackCellDataById(cellId);

        var tiles =  GetPartPicturesByTexture(goalData.backgroundOverlayImage.texture, goalData.sizeImage);

        int tileIndex = 0;
        for (int i = 0; i < goalData.sizeImage.x; i++)
        {
            for (int j = 0; j < goalData.sizeImage.y; j++)
            {
                if(i == (int)goalData.sizeImage.x / 2 && j == (int)goalData.sizeImage.y / 2)
                {
                    var backImage = new GameObject("Image") { transform = { localScale = backgroundCellsGrid.transform.localScale } };
                    backImage.transform.SetParent(backgroundCellsGrid.transform);
                    backImage.layer = LayerMask.NameToLayer(onGrid ? "GameplayGrid" : "Gameplay");
                    var localSprite = goalData.backgroundImage;
                    var spriteRenderer = backImage.AddComponent<SpriteRenderer>();
                    spriteRenderer.sortingOrder = onGrid ? -3 : 10;
                    // A new sprite pivoted at the center covers the whole background texture, so
                    // placing it at the middle cell centers the image over the tiles.
                    spriteRenderer.sprite = Sprite.Create(localSprite.texture, new Rect(0f, 0f, localSprite.texture.width, localSprite.texture.height),new Vector2(0.5f, 0.5f));;

                    backImage.transform.localPosition = gridCont.CellToLocalPosition(new GridPosition(i + (int)goalData.offsetImage.x, j + (int)goalData.offsetImage.y));
                }

                var texture = tiles[tileIndex];

                Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height),new Vector2(0.5f, 0.5f));

                var backCell = backgroundCellsGrid.SpawnBackCell(imageBackCellDefinitionData.defintionId);
                
                // Sets the first SpriteRenderer found on the cell or its children, and resets its
                // color to white.
                backCell.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
                backCell.gameObject.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                
                var pos = new GridPosition(i + (int)goalData.offsetImage.x, j + (int)goalData.offsetImage.y);
                backCell.Sprite.maskInteraction = SpriteMaskInteraction.None;
                
                // The transform is placed, data set and container slot filled here, because Init
                // and SpawnBackCell do none of these.
                backCell.transform.position = gridCont.CellToWorldPosition(pos);
                backCell.Init(pos, imageBackCellDefinitionData);
                gridCont.SetElement(backCell, pos);
                
                tileIndex++;
            }
        }
    }

    private Texture2D[] GetPartPicturesByTexture(Texture2D texture2D, Vector2 sizeImage)
    {
        List<Texture2D> list = new List<Texture2D>();
        for (int i = 0; i < sizeImage.x; i++)
        {
            for (int j = 0; j < sizeImage.y; j++)
            {
                // Integer division drops leftover pixels: a 500 pixel wide texture split into 3
                // gives 166 pixel parts, and the last 2 columns are never copied.
                var partWidth = texture2D.width / (int)sizeImage.x;
                var partHeight = texture2D.height / (int)sizeImage.y;

                var texture = new Texture2D(partWidth, partHeight);
                texture.filterMode = FilterMode.Point;

                var pozX = partWidth * i;
                // Texture rows count from the bottom, so j = 0 takes the top strip: with height
                // 300 and 3 parts of 100, j = 0 reads from y 200.
                var pozY = texture2D.height - partHeight * (j + 1);
                var colors = texture2D.GetPixels(pozX, pozY, partWidth, partHeight);


                texture.SetPixels(colors);
                texture.Apply();

                list.Add(texture);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns a flask piece id or null for a refill at spawnPosition. Nothing spawns on the
    /// initial fill. The variables named Row count by Column. Back cells are counted in the spawn
    /// column and its neighbor columns. Flasks, found by piece color or temporary piece id between
    /// 50 and 59, are counted in the spawn column, and in neighbor columns only within 2 rows.
    /// </summary>
    public override int? MaybeGetSpecialPieceIdEvent(bool initalSpawn, bool increaseCounter, GridPosition spawnPosition)
    {
        if (initalSpawn)
            return null;

        int uncoloredCellsInRow = 0;
        int uncoloredCellsInAdjacentRows = 0;
        backgroundCellsGrid.backCellContainer.IterateItems((c) =>
        {
            if (c != null)
            {
                if (c.Position.Column == spawnPosition.Column)
                {
                    uncoloredCellsInRow++;
                }
                if (c.Position.Column == spawnPosition.Column + 1 || c.Position.Column == spawnPosition.Column - 1)
                {
                    uncoloredCellsInAdjacentRows++;
                }
            }
        });

        int flasksInRow = 0;
        int flasksInAdjacentRows = 0;
        grid.CellsContainer.IterateItems((c) =>
        {
            // && binds tighter than ||, so a cell counts if either its assigned piece or its
            // temporary piece is a flask.
            if (c.AssignedPiece != null && c.PieceColor >= 50 && c.PieceColor < 60 ||
                c.TemporaryPiece != null && c.TemporaryPiece.State.DefinitionData.DefintionId >= 50 && c.TemporaryPiece.State.DefinitionData.DefintionId < 60)
            {
                if (c.Position.Column == spawnPosition.Column)
                {
                    flasksInRow++;
                }
                if (c.Position.Column == spawnPosition.Column + 1 || c.Position.Column == spawnPosition.Column - 1)
                {
                    if (Mathf.Abs(c.Position.Row - spawnPosition.Row) < 3)
                        flasksInAdjacentRows++;
                }
            }
        });

        if (countFlasks < maxCountFlasks)
        {
            // The base chance falls as flasks accumulate: with a cap of 20 and 5 active it is
            // 0.75.
            float spawnPercent = (maxCountFlasks - countFlasks) / (float)maxCountFlasks;
            
            if (uncoloredCellsInRow == 0 && uncoloredCellsInAdjacentRows == 0)
            {
                spawnPercent = 0;
            }
            if (flasksInRow >= 1)
            {
                spawnPercent = 0;
            }
            if (flasksInAdjacentRows >= 1)
            {
                spawnPercent *= 0.25f;
            }

            int adjacentRows = spawnPosition.Column == 0 || spawnPosition.Column == 8 ? 18 : 27;
            // Scaled by the cells left nearby: 0.75 × (2 + 9 / 27) is 1.75, which times 10000
            // gives 17500. That beats every value Random.Range(0, 10000) returns, so a flask
            // always spawns in that case.
            spawnPercent *= (uncoloredCellsInRow + (uncoloredCellsInAdjacentRows / (float)adjacentRows));
            spawnPercent *= 10000;
            // The comparison is strict, so a spawn percent of exactly 0 never passes.
            if (Random.Range(0, 10000) < spawnPercent)
            {
                countFlasks++;
                // The int overload of Random.Range excludes its upper bound, so every index of
                // flaskIdsRange can be picked.
                return flaskIdsRange[Random.Range(0, flaskIdsRange.Length)];
            }
            return null;
        }
        return null;
    }

    private void InitGoalImage()
    {
        // The frame image is chosen by the player's current level index; if there is none, no
        // dissolve effect is made and HidePage does nothing.
        var levelIndex = GlobalPlayerDataProvider.getInstance().globalUserData.levelIndex;
        var goalImage = GetLevelGoalSprite(levelIndex);
        if (goalImage != null)
        {
            levelGoalFrame.SetImage(goalImage.sprite, goalImage.transform);
            var backCellSprite = levelGoalFrame.transform.GetChild(0).GetComponent<SpriteRenderer>();
            backCellSprite.material = dissolveMaterial;
            itemDissolveEffect = backCellSprite.gameObject.AddComponent<DissolveEffect>();
            itemDissolveEffect.spriteRenderer = backCellSprite;
            // Starts the goal image fully shown; HidePage later drives the value to 1.
            itemDissolveEffect.SetValueOverTime(0, 0f);
        }

        levelGoalFrame.SetGoalProgress(0, 1);
    }

    private void InitDissolveEffects(FlasksLevelGoalData goalData)
    {
        // One tiling factor from the larger side keeps the dissolve pattern square across
        // non-square images.
        var factor = 1f / Mathf.Max(goalData.sizeImage.x, goalData.sizeImage.y);
        var tilingFactors = new Vector2(factor, factor);
        
        for (int i = 0; i < goalData.sizeImage.x; i++)
        {
            for (int j = 0; j < goalData.sizeImage.y; j++)
            {
                var duplicateBackCell = duplicateBackCellsGrid.backCellContainer
                    .GetElement(new GridPosition(i + (int)goalData.offsetImage.x, j + (int)goalData.offsetImage.y));
                var itemSprite = duplicateBackCell.Sprite;
                var dissolveEffect = itemSprite.GetComponent<DissolveEffect>();
                dissolveEffect.Tiling = tilingFactors;
                // The y offset is flipped because j = 0 is the top tile: in a 4 by 4 image, tile
                // (1, 0) gets offset (0.25, 0.75), so the tiles together span one continuous
                // dissolve texture.
                dissolveEffect.Offset = new Vector2(tilingFactors.x * i,tilingFactors.y *(goalData.sizeImage.y - 1 - j));
            }
        }
    }
}
