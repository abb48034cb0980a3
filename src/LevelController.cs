/*
 * Runs a match-grid level from setup to its end. Start loads the definition for the current level
 * index, replacing it with a saved definition and game data when the save belongs to that same
 * level. It then creates the goal controller from the goal type's prefab, initialises grid and
 * particles, and wires event subscriptions among the grid, goal controller, spirit indicator and
 * helper controllers. SaveLevelDataAction is pointed at SaveLevelData so other code can request a
 * save; a save also runs on quit. A LevelCompleteEvent starts a coroutine that waits for the grid
 * to settle and locks play. On a win it turns remaining bonuses and moves into score, then clears
 * the save and loads the win or lose scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LevelController:Suspendable,EventSystem.IEventListener
{
    public LevelGoalsConfig levelGoalsConfig;
    public LevelLoader levelLoader;
    [SerializeField]private Transform positionForLevelGoalTransform;
    [SerializeField]private Transform positionForLevelGoalBarTransform;
    [SerializeField]private CellsGrid cellsGrid;
    [SerializeField]private GameStatisticHandler gameStatisticHandler;
    [SerializeField]private CellsGridParticlesController particlesController;
    [SerializeField]private HintSwapController hintSwapController;
    [SerializeField]private SpecialHintGameplayController specialHintGameplayController;

    [SerializeField]private GameplayAchievementEventHandler gameplayAchievementEventHandler;
    [SerializeField] private LevelPlaylistConfig playlistConfig;
    [SerializeField] private GameObject sceneStateCanvas;

    /// <summary>
    /// A static no-op until Start assigns SaveLevelData; being static, it stays bound to the most
    /// recently started controller.
    /// </summary>
    public static UnityAction SaveLevelDataAction = () =>
    {
    };
    
    public LevelLoader.LevelDefinition LevelDefinition => levelDefinition;
    public Transform PositionForLevelGoalTransform => positionForLevelGoalTransform;

    private LevelGoalsController levelGoalsController;
    
    private LevelLoader.LevelDefinition levelDefinition;
    
    public Camera mainCamera;
    public Camera gridCamera;
    
    /// <summary>
    /// Read through the goal controller, so it is only usable after CreateLevelGoal has run.
    /// </summary>
    private SpiritBonusIndicator SpiritBonusIndicator
    {
        get { return levelGoalsController.SpiritBonusIndicator; }
    }

    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;
    private bool isGameOver = false;
    public bool IsGameOver => isGameOver;
    void Start()
    {
        int levelId =  userData.CurrentLevelIndex;
        levelDefinition = null;
        levelDefinition = levelLoader.GetLevelDefinition(levelId);
        InitPlaylist(playlistConfig.GetEntryForLevel(levelId));
        GameData savedGameData = null;
        SavedLevelData savedLevelData = SavedLevelData;
        if (savedLevelData != null)
        {
            // A save for a different level is ignored for this session; the stored save itself is
            // not cleared here.
            if (userData.CurrentLevelIndex == savedLevelData.levelId)
            {
                levelDefinition = savedLevelData.levelDefinition;
                levelDefinition.SetData();
                savedGameData = savedLevelData.gameData;
                BugReportController.Instance.SetGameFlags(true);
            }

            else
            {
                savedLevelData = null;
            }
        }

        // The goal controller must exist before the spirit indicator and score counter below are
        // reached, since both are read from it.
        CreateLevelGoal(levelDefinition, savedGameData);
        cellsGrid.InitWithLevelDefinition(levelDefinition);
        particlesController.Init(cellsGrid);
        #region spirit

        SpiritBonusIndicator.Init(cellsGrid, savedGameData, levelDefinition.spiritHelpers, levelDefinition.spiritCounts);
        
        SpiritBonusIndicator.SubscribeForEvents(particlesController,new Type[]{typeof(RequestSpawnParticleEvent)});
        SpiritBonusIndicator.SubscribeForEvents(gameplayAchievementEventHandler,new Type[]{typeof(ClickSpiritData)});
        SpiritBonusIndicator.SubscribeForEvents(specialHintGameplayController,new Type[]{typeof(ClickSpiritData)});
        SpiritBonusIndicator.SubscribeForEvents(hintSwapController,new Type[]{typeof(ClickSpiritData)});
        #endregion
        // Statistics, hints and achievements all listen to the grid's output, grid and
        // multipurpose events.
        cellsGrid.SubscribeForEvents(gameStatisticHandler,new Type[]{typeof(IGridOutputEvent),typeof(EventSystem.IMultipurposeEvent),typeof(IGridEvent)});
        cellsGrid.SubscribeForEvents(hintSwapController,new Type[]{typeof(IGridOutputEvent),typeof(EventSystem.IMultipurposeEvent),typeof(IGridEvent)});
        cellsGrid.SubscribeForEvents(specialHintGameplayController,new Type[]{typeof(IGridOutputEvent),typeof(EventSystem.IMultipurposeEvent),typeof(IGridEvent)});
        cellsGrid.SubscribeForEvents(gameplayAchievementEventHandler,new Type[]{typeof(IGridOutputEvent),typeof(EventSystem.IMultipurposeEvent),typeof(IGridEvent)});
        specialHintGameplayController.Init(mainCamera);
        #region gridEventers

        cellsGrid.PrepareGridBeforeWaitForSwap();
        #endregion

        #region SceneTasksEventers

        levelGoalsController.ScoreCounterController.SubscribeForEvents(gameplayAchievementEventHandler,new Type[]{typeof(CollectScoreEvent)});
        #endregion

        // Saving is enabled only once setup is complete, so a save request during Start does
        // nothing.
        SaveLevelDataAction = SaveLevelData;
        mainCamera.gameObject.SetActive(true);
        SetCameraDepth(-0.99f);
    }

    void Update()
    {
    }

    /// <summary>
    /// Wraps the shared provider; assigning null clears the stored save.
    /// </summary>
    private SavedLevelData SavedLevelData
    {
        get
        {
            return SavedLevelDataProvider.Instance.SavedLevelData;
        }
        set
        {
            SavedLevelDataProvider.Instance.SavedLevelData = value;
        }
    }
    /// <summary>
    /// Saves what Start reads back: the board as the definition's pieces, attachments and blockers
    /// layers with the health of what covers each piece, and the moves, score, spirit charge and
    /// goal progress. A finished level keeps no save.
    /// </summary>
    private void SaveLevelData()
    {
        // Nothing is saved once the level has ended or before Start has loaded a definition.
        if (isGameOver || levelDefinition == null)
        {
            return;
        }
        GridPosition size = cellsGrid.CellsContainer.Size;
        var pieces = new int[size.Column * size.Row];
        var attachments = new int[pieces.Length];
        var blockers = new int[pieces.Length];
        var piecesHealth = new LevelLoader.ElementHealthData[pieces.Length];
        var attachmentsHealth = new LevelLoader.AttachmentsHealthData[pieces.Length];
        cellsGrid.CellsContainer.IterateItems(cell =>
        {
            // Cells are stored row-major: with 8 columns, the cell in row 2, column 3 goes to
            // index 3 + 2 * 8 = 19.
            int index = cell.Position.Column + cell.Position.Row * size.Column;
            // An empty cell reads back as 1, a random piece.
            pieces[index] = cell.IsHole ? 0 : cell.AssignedPiece?.GetDefinitionData().DefintionId ?? 1;
            piecesHealth[index] = new LevelLoader.ElementHealthData();
            // Holes and empty cells contribute no covers, so their attachment and blocker entries
            // stay 0.
            var covers = cell.IsHole || cell.AssignedPiece == null ? new List<GridElementAttachment>() : cell.AssignedPiece.GetAttachments();
            foreach (var cover in covers)
            {
                // Each cover goes to the blockers layer when the layer config names its id's layer
                // as blockers, otherwise to attachments; several covers of one kind in a cell
                // leave only the last id.
                int id = cover.GetDefinitionData().DefintionId;
                (levelDefinition.layerConfig.GetLayerNameById(id) == LevelLoader.LevelDefinition.BlockersLayerName ? blockers : attachments)[index] = id;
            }
            // Health is recorded only for covers that have a damageable component, paired with
            // their definition id.
            attachmentsHealth[index] = new LevelLoader.AttachmentsHealthData(covers.FindAll(cover => cover.damageableComponent != null)
                .ConvertAll(cover => new LevelLoader.ElementHealthData(cover.GetDefinitionData().DefintionId, cover.damageableComponent.RemainingHealth())).ToArray());
        });
        // The layers are written into the live level definition object, which is the one saved
        // below and read back by Start.
        levelDefinition.InstallLayerData(LevelLoader.LevelDefinition.PiecesLayerName, pieces);
        levelDefinition.InstallLayerData(LevelLoader.LevelDefinition.AttachmentsLayerName, attachments);
        levelDefinition.InstallLayerData(LevelLoader.LevelDefinition.BlockersLayerName, blockers);
        levelDefinition.InstallCellHealthData(piecesHealth, attachmentsHealth);
        // Levels without a move counter save 0 moves, and no current spirit saves spirit id 0.
        var gameData = new GameData
        {
            remainingMoveCount = levelGoalsController.MoveCounterController?.CurrentMovesCount ?? 0,
            currentScoreCount = levelGoalsController.ScoreCounterController.ScoreCount,
            currentSpiritId = SpiritBonusIndicator.CurrentSpirit != null ? SpiritBonusIndicator.SpiritsLevelConfig.CurrentSpiritID : 0,
            currentSpiritCount = SpiritBonusIndicator.CurrentCount,
            levelGoalParameters = levelGoalsController.GetLevelGoalParameters()
        };
        SavedLevelData = new SavedLevelData(userData.CurrentLevelIndex, gameData, levelDefinition);
    }

    /// <summary>
    /// The goal prefab is chosen by the level's goal type, and its goal object and bar are placed
    /// under the scene anchors without keeping world position. Either may be absent.
    /// </summary>
    private void CreateLevelGoal(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData)
    {
        LevelGoalsElementDefinition goals = levelGoalsConfig.GetLevelGoalsElementDefinition(levelDefinition.levelGoalType);
        levelGoalsController = Instantiate(goals.prefab);
        levelGoalsController.GoalObjectTransform?.SetParent(positionForLevelGoalTransform,false);
        levelGoalsController.GoalBarTransform?.SetParent(positionForLevelGoalBarTransform, false);
        
        levelGoalsController.Init(levelDefinition, savedGameData, userData.isLiteAdventureMode);
        // Only goals with a move counter feed it grid moves and listen to it for
        // LevelCompleteEvent.
        if (levelGoalsController.MoveCounterController!=null)
        {
            cellsGrid.SubscribeForEvents(levelGoalsController.MoveCounterController,new Type[]{typeof(MoveMadeEvent)});
            levelGoalsController.MoveCounterController.SubscribeForEvents(this, new Type[]{typeof(LevelCompleteEvent)});
        }

        cellsGrid.SubscribeForEvents(levelGoalsController.ScoreCounterController,new Type[]{typeof(GridElementDestroyedEvent)});
        cellsGrid.SubscribeForEvents(this,new Type[]{typeof(LevelCompleteEvent)});
        cellsGrid.SubscribeForEvents(hintSwapController,new Type[]{typeof(IGridOutputEvent),typeof(EventSystem.IMultipurposeEvent),typeof(IGridEvent)});
        // The spawner consults the goal controller when deciding special piece ids.
        cellsGrid.spawner.SetGetSpecialPieceId(new GridElementSpawner.MaybeGetSpecialPieceId[] {levelGoalsController.MaybeGetSpecialPieceIdEvent});
        cellsGrid.SubscribeForEvents(levelGoalsController,new Type[]{typeof(IGridOutputEvent),typeof(EventSystem.IMultipurposeEvent),typeof(IGridEvent)});
        
        levelGoalsController.SubscribeForEvents(particlesController, new Type[]{typeof(RequestSpawnParticleEvent)});
        levelGoalsController.SubscribeForEvents(this,new Type[]{typeof(LevelCompleteEvent)});
        // The goal controller can push grid events back into the grid, and its particle requests
        // and completion events reach the particles controller and this controller.
        levelGoalsController.SubscribeForEvents(cellsGrid, new System.Type[] {typeof(IGridEvent)});
    }

    /// <summary>
    /// Stays null until the first LevelCompleteEvent decides the outcome.
    /// </summary>
    bool? isPlayerWin = null;
    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is LevelCompleteEvent)
        {
            LevelCompleteEvent levelCompleteData = multipurposeEvent as LevelCompleteEvent;
            // Once an outcome is set, later events return before the base call, except a win after
            // a loss. That case stops the pending loss coroutine and restarts the ending as a win.
            if (isPlayerWin.HasValue)
            {
                if (isPlayerWin==false && levelCompleteData.IsPlayerWin)
                {
                    StopAllCoroutines();
                }
                else
                {
                    return;
                }
            }
            isPlayerWin = levelCompleteData.IsPlayerWin;
            
            StartCoroutine(CheckLevelCompleteEvent(levelCompleteData));
        }
        base.ReceiveEvent(multipurposeEvent);
    }

    IEnumerator CheckLevelCompleteEvent(LevelCompleteEvent levelCompleteEvent)
    {
        // The ending waits, checking at each end of frame, until the grid is back in WaitForSwap,
        // so no cascade is cut off.
        while (cellsGrid.ActiveState!=CellsGrid.State.WaitForSwap)
        {
            yield return new WaitForEndOfFrame();
        }
        MusicPlayerController.Instance.StopCurrentClip();
        sceneStateCanvas.SetActive(false);
        cellsGrid.SetInputEnabled(false);
        // The spirit indicator is switched off, drained and detached so no spirit can fire during
        // the ending.
        SpiritBonusIndicator.IsAvailableForEvents = false;
        SpiritBonusIndicator.ForceCharge(0);
        SpiritBonusIndicator.ClearAllListeners();

        // From here SaveLevelData refuses to save.
        isGameOver = true;
        if (levelCompleteEvent.IsPlayerWin)
        {
            SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent("level_finished"));

            // Bonuses are destroyed in rounds while DestroyAllBonuses reports it did something,
            // letting the grid settle after each round.
            while (cellsGrid.DestroyAllBonuses())
            {
                yield return new WaitForEndOfFrame();
                while (cellsGrid.ActiveState != CellsGrid.State.WaitForSwap)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            if (levelGoalsController.MoveCounterController != null)
            {
                int moves = levelGoalsController.MoveCounterController.CurrentMovesCount;
                // Remaining moves are spread over about half a second in total: 5 moves give 0.1
                // seconds each. With 0 moves the float division gives infinity, but the loop never
                // runs.
                float delay = 0.5f / moves;
                while (moves > 0)
                {
                    // Each leftover move is spent on the move counter and scored as one decoy
                    // destroyed element.
                    levelGoalsController.MoveCounterController.ReceiveEvent(new MoveMadeEvent(MoveMadeEvent.MoveType.SwapAndMatch));
                    levelGoalsController.ScoreCounterController.ReceiveEvent(new GridElementDestroyedEvent(new GridPosition(0,0),new GridElementDecoy(99999),new MatchDamageSource(false)));
                    moves--;
                    yield return new WaitForSeconds(delay);
                }
            }
            
                
            
        }
        else
        {
            SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent("flying_items"));
        }
        
        SceneStateMachine sceneStateMachine = SceneStateMachineObject.Instance.StateMachine;
        // The save is cleared before leaving the level, so a finished level cannot be resumed.
        SavedLevelData = null;
        gameStatisticHandler.OnLevelEnd();
        cellsGrid.EndLevel();
        gridCamera.depth = -1f;
        mainCamera.depth = -1f;
        // The pieces fade out after a half-second pause, then another 0.8 seconds pass before the
        // result scene loads.
        yield return new WaitForSeconds(0.5f);
        

        cellsGrid.FadeOutPieces();
        
        yield return new WaitForSeconds(0.8f);
        
        // A win notifies the goal controller and achievements, then loads the win scene with the
        // pop-up scene. A loss notifies the goal controller, then loads the lose scene.
        if (levelCompleteEvent.IsPlayerWin)
        {
            levelGoalsController.OnLevelComplete();
            gameplayAchievementEventHandler.ReceiveEvent(levelCompleteEvent);
            sceneStateMachine.ReceiveEvent(new RequestLoadSceneEvent(SceneName.WinScene, SceneName.AdditivePopUpScreen));
        }
        else
        {
            levelGoalsController.OnLevelLost();
            sceneStateMachine.ReceiveEvent(new RequestLoadSceneEvent(SceneName.LoseScene, SceneName.AdditivePopUpScreen));
        }
    }

    private void OnApplicationQuit()
    {
        // Quitting mid-level keeps progress; after the level ends, SaveLevelData returns without
        // saving.
        SaveLevelData();
    }

    private void InitPlaylist(LevelPlaylistEntry entry)
    {
        MusicPlayerController.Instance.Init(entry.tracks);
    }
    
    /// <summary>
    /// The debug hooks share a (position, input) signature; the position is not used. Debug win and
    /// loss take the same path as real events, so the first-outcome rule applies.
    /// </summary>
    public void _DebugWinLevel(Vector2 mousePosition, string input)
    {
        ReceiveEvent(new LevelCompleteEvent(true));
    }

    public void _DebugLoseLevel(Vector2 mousePosition, string input)
    {
        ReceiveEvent(new LevelCompleteEvent(false));
    }
    
    public void _DebugUnlockLevel(Vector2 mousePosition,string input)
    {
        try
        {
            // Indices below 1000 set the adventure unlock index; others unlock a puzzle level,
            // e.g. "1005" unlocks puzzle level 1005. Input that fails to parse is swallowed.
            int levelIndex = Int32.Parse(input);
            if (levelIndex< 1000)
            {
                GlobalPlayerDataProvider.getInstance().globalUserData.lastUnlockedLevelIndex = levelIndex;
            }

            else
            {
                GlobalPlayerDataProvider.getInstance().globalUserData.UnlockPuzzleLevel(levelIndex);
            }
            GlobalPlayerDataProvider.getInstance().globalUserData.Save();
        }
        catch (Exception e)
        {
        }
    }

    public void _DebugGoToLevel(Vector2 mousePosition, string input)
    {
        try
        {
            int levelIndex = Int32.Parse(input);
            // The same 1000 split picks adventure or puzzle mode before gameplay restarts with the
            // new index.
            if (levelIndex< 1000)
            {
                GlobalPlayerDataProvider.getInstance().globalUserData.levelIndex = levelIndex;
                GlobalPlayerDataProvider.getInstance().globalUserData.lastUnlockedLevelIndex = levelIndex;
                GlobalPlayerDataProvider.getInstance().globalUserData.gameType = UserData.GameType.Adventure;
            }

            else
            {
                GlobalPlayerDataProvider.getInstance().globalUserData.puzzleLevelIndex = levelIndex;
                GlobalPlayerDataProvider.getInstance().globalUserData.gameType = UserData.GameType.Puzzle;
            }
            SceneStateMachineObject.Instance.StateMachine.ReceiveEvent(new RequestRestartGameplayEvent());
        }
        catch (Exception e)
        {
        }
    }
    
    public void _DebugAddScore(Vector2 mousePosition,string input)
    {
        try
        {
            int score = Int32.Parse(input);
            levelGoalsController.ScoreCounterController.AddScore(score);
        }
        catch (Exception e)
        {
        }
    }

    public void _DebugActivateSpirit(Vector2 mousePosition,string input)
    {
        try
        {
            // Fires the current spirit only when the grid accepts a move; an exception, such as no
            // current spirit, is caught and ignored.
            if (cellsGrid.CanMakeMove)
            {
                SpiritBonusIndicator.CurrentSpirit.Spirit.ActivateSpiritEffect(new UnityEngine.EventSystems.BaseEventData(null));
            }
        }
        catch (Exception e)
        {
            
        }
    }

    void SetCameraDepth(float depth)
    {
    }

    public void _DebugClearData(Vector2 mousePosition,string input)
    {
        // Deletes every PlayerPrefs key, not just this level's data.
        PlayerPrefs.DeleteAll();
    }

    public override void Suspend()
    {
        SetCameraDepth(-1.01f);
    }

    public override void Unsuspend()
    {
        SetCameraDepth(-0.99f);
    }


    /// <summary>
    /// Hiding and pop-up suspension reuse the plain Suspend and Unsuspend behaviour.
    /// </summary>
    public override void HideSuspend()
    {
        Suspend();
    }

    public override void HideUnsuspend()
    {
        Unsuspend();
    }

    public override void PopUpSuspend()
    {
        Suspend();
    }

    public override void PopUpUnsuspend()
    {
        Unsuspend();
    }
}
