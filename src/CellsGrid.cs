/*
 * A MonoBehaviour that runs a match-three board. It builds cells and pieces from a level
 * definition, then drains a per-frame event queue and steps a small state machine. Player input
 * leads to SwapPieces, and Update then moves the board from Swap to Destroy to Move, refilling and
 * rechecking matches until none remain, when it returns to WaitForSwap and looks for a hint or
 * reshuffles. Cells report grid events through ReceiveEvent into currentTickQueue, and
 * ProcessEvent handles them. colorsState mirrors each cell's color and match and swap flags for
 * the match and move finders, so it must be refreshed whenever a piece or attachment changes.
 * LockState pauses the state machine while particles or animations finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays two event roles: as a listener it takes grid events from every cell it spawns, and as a
/// sender it relays notifications through its own EventSender to whoever subscribes through
/// SubscribeForEvents.
/// </summary>
public class CellsGrid : MonoBehaviour, StateMachine.IStateMachineOwner, EventSystem.IEventListener, EventSystem.IEventSender
{
    /// <summary>
    /// WaitForSwap is the only state in which swipes, clicks and CanMakeMove accept a move.
    /// FakeSwap covers the hint wiggle and returns to WaitForSwap once no piece is swapping.
    /// </summary>
    public enum State
    {
        WaitForSwap,
        Swap, 
        FakeSwap,
        Destroy,
        Move,
    };
    
    public int rows;
    public int cols;

    [SerializeField]
    private SelectedCellVisualController selectedCellVisualController;
    public EffectManager EffectManager;
    public GridElementSpawner spawner;

    [SerializeField]
    private CellsConfig config;
    [SerializeField]
    private EventQueuePriorities prioritiesConfig;
    [SerializeField]
    private MatchPatternsConfig matchPatterns;
    [SerializeField]
    private GridPathElementsConfig pathConfig;
    [SerializeField]
    private SwapPatternsConfig swapPatterns;

    /// <summary>
    /// Created in InitWithLevelDefinition. Nearly every member reads it, so that method must run
    /// before any of them.
    /// </summary>
    private GridContainer<Cell> cellsContainer;
    /// <summary>
    /// Read by MatchFinder and MovesFinder instead of the live cells. It is refreshed on
    /// CellStateChangedEvent, on attachment removal, by UpdateColorStates and
    /// MoveAttachmentAlongPath, and replaced outright after a reshuffle.
    /// </summary>
    private GridColorsState colorsState;

    private MatchFinder matchFinder;
    private MovesFinder movesFinder;

    private GridPathBuilder pathBuilder;
    
    private Match[] matches;

    private BlockersController blockersController;
    private DropsController dropsController;

    /// <summary>
    /// Events are pushed with an optional delay in seconds and, in several places, a predicate on
    /// activeState or cell contents that the event is held back on. Update drains whatever is due
    /// each frame.
    /// </summary>
    private EventQueue currentTickQueue;
    private EventSystem.EventSender eventSender;

    [SerializeField]
    private Transform piecesRoot;

    /// <summary>
    /// Dirty flag. Update evaluates the state switch only when this is set and the state is
    /// unlocked, and it clears the flag first. Code that expects a transition must set it, or the
    /// state machine waits for some other event to set it.
    /// </summary>
    private bool wasGridStateUpdated;

    /// <summary>
    /// Holds the swap that caused the latest set of matches.
    /// </summary>
    public Swap latestSwap = null;
    /// <summary>
    /// Set by ForceHintSwap and used once by the next PrepareGridBeforeWaitForSwap, which clears
    /// it.
    /// </summary>
    private Swap suggestedHint = null;

    private State activeState;
    public State ActiveState => activeState;

    /// <summary>
    /// While true, Update skips the state switch and SwapPieces ignores swaps. Queued events keep
    /// being processed, so particles and delayed damage still land.
    /// </summary>
    private bool isStateLocked;

    [SerializeField]
    private Spine.Unity.SkeletonAnimation reshuffleAnim;

    [SerializeField]
    private Animator gridCamAnimator;

    /// <summary>
    /// Row 0 is the top of the grid, since Up lowers the row and Down raises it. This table serves
    /// swipes, neighbour reporting and the refill scan.
    /// </summary>
    private Dictionary<SwipeDirection, GridPosition> offsets = new Dictionary<SwipeDirection, GridPosition>
    {
        { SwipeDirection.Left, new GridPosition(-1, 0) },
        { SwipeDirection.Right, new GridPosition(1, 0) },
        { SwipeDirection.Up, new GridPosition(0, -1) },
        { SwipeDirection.Down, new GridPosition(0, 1) }
    };

    /// <summary>
    /// Also marks the state dirty, so that the first Update after the matching unlock re-evaluates
    /// the current state even if nothing else changed meanwhile.
    /// </summary>
    private void LockState()
    {
        isStateLocked = true;
        wasGridStateUpdated = true;
    }

    /// <summary>
    /// Unlocks by queuing ChangeLockedStateEvent(false) for the given delay. Another unlock before
    /// then releases the lock early, and the queued event still fires later.
    /// </summary>
    public void LockStateForTime(float lockTimeSec)
    {
        LockState();
        currentTickQueue.PushEvent(new ChangeLockedStateEvent(false), lockTimeSec);
    }

    private void UnlockState()
    {
        isStateLocked = false;
        wasGridStateUpdated = true;
    }

    /// <summary>
    /// The EffectManager and event sender are built here so they exist before OnEnable hooks up
    /// input and before any level is loaded.
    /// </summary>
    private void Awake()
    {
        EffectManager = new EffectManager(transform);
        EffectManager.Init();
        eventSender = new EventSystem.EventSender();
    }

    /// <summary>
    /// Input handlers are static events, so they are attached only while the component is enabled
    /// and detached in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        SetInputEnabled(true);
    }

    private void OnDisable()
    {
        SetInputEnabled(false);
    }

    public GridContainer<Cell> CellsContainer
    {
        get { return cellsContainer; }
    }

    public GridColorsState GridState => colorsState;

    /// <summary>
    /// Uses integer division. In a 9-column by 8-row grid the centre is column 4, row 4.
    /// </summary>
    public GridPosition CenterGridPos
    {
        get { return new GridPosition(cellsContainer.Size.Column / 2, cellsContainer.Size.Row / 2); }
    }

    public bool CanMakeMove
    {
        get
        {
            return activeState == State.WaitForSwap;
        }
    }

    /// <summary>
    /// Stored by InitWithLevelDefinition before the first ResetCell pass. The fade-in events call
    /// ResetCell again later and read it again.
    /// </summary>
    private LevelLoader.CellHealthData cellHealthData;

    /// <summary>
    /// Resets a cell's piece and attachments with the health that the level gives them, so that a
    /// later reset (the fade-in at the level's start) keeps it too.
    /// </summary>
    private void ResetCell(Cell c)
    {
        GridPosition gridSize = cellsContainer.Size;
        // The piece health array is indexed whenever either array is non-empty. The attachment
        // array is used only when it has entries of its own.
        if (cellHealthData.piecesHealthData.Length != 0 || cellHealthData.attachmentsHealthData.Length != 0)
        {
            // Health arrays are flat and row-major, with index = column + row × width. In a 7-wide
            // grid, cell column 2, row 3 reads entry 2 + 21 = 23.
            var healthData = cellHealthData.piecesHealthData[c.Position.Column + c.Position.Row * gridSize.Column];
            if (cellHealthData.attachmentsHealthData.Length != 0)
            {
                var attachmensHealthData = cellHealthData.attachmentsHealthData[c.Position.Column + c.Position.Row * gridSize.Column];
                c.ReceiveEvent(new ResetEvent(healthData, attachmensHealthData.attachmentDatas));
            }
            else
            {
                c.ReceiveEvent(new ResetEvent(healthData));
            }
        }
        else
        {
            c.ReceiveEvent(new ResetEvent());
        }
    }

    /// <summary>
    /// Order matters here. The container, color state and queue are created first. The spawnable
    /// range is set before any random piece is spawned. Paths are built only after every cell holds
    /// its piece. The finders are created before the initial-match loop that uses them.
    /// </summary>
    public void InitWithLevelDefinition(LevelLoader.LevelDefinition levelDefinition)
    {
        // GridPosition takes the column first, so width becomes Size.Column and height becomes
        // Size.Row. The level arrays below are indexed [row, col].
        var gridSize = new GridPosition(levelDefinition.width, levelDefinition.height);
        cellsContainer = new GridContainer<Cell>(gridSize, config.CellSize, transform);
        colorsState = new GridColorsState(gridSize);
        currentTickQueue = new EventQueue(prioritiesConfig);

        var gameGrid = levelDefinition.piecesData;

        spawner.SetSpawnablePiecesRange(levelDefinition.elementsId);

        pathBuilder = new GridPathBuilder(this, pathConfig);

        blockersController = new BlockersController(levelDefinition, this, null);
        dropsController = new DropsController(levelDefinition, this);

        // Fills rows from top to bottom and, within a row, columns from right to left. Each cell
        // is subscribed for IGridEvent so that its events reach ReceiveEvent.
        for (int row = 0; row < gridSize.Row; row++)
        {
            for (int col = gridSize.Column - 1; col >= 0; col--)
            {
                var cell = spawner.SpawnCell();
                cell.transform.SetParent(transform);
                cell.transform.localPosition = cellsContainer.CellToLocalPosition(new GridPosition(col, row));
                cell.Init(new GridPosition(col, row));
                cell.SubscribeForEvents(this, new[] {typeof(IGridEvent)});
                cellsContainer.SetElement(cell, col, row);

                Piece assignedPiece = null;
                // A 0 in piecesData marks a hole. The id placed there then comes from holesData,
                // and if that is also 0 the cell is left empty.
                var pieceId = gameGrid[row, col];
                if (pieceId == 0)
                {
                    pieceId = levelDefinition.holesData[row, col];
                    cell.IsHole = true;
                }

                // A dropsData value of 99 flags the cell as a bottom cell. Swaps and drops that
                // end on such a cell send ReachedBottomEvent.
                if (levelDefinition.dropsData[row, col] == 99)
                {
                    cell.IsBottom = true;
                }

                if (pieceId != 0)
                {

                    // Id 1 asks for a random normal piece, and any other non-zero id spawns that
                    // exact piece.
                    if (pieceId == 1)
                    {
                        assignedPiece = CreatePiece(cell.Position, initialSpawn: true);
                    }
                    else
                    {
                        assignedPiece = CreatePiece(cell.Position, pieceId, initialSpawn: true);
                    }

                    // Attachments and blockers both go through AddAttachmentToPiece without a
                    // reset, attachment first, so one cell can carry both.
                    if (levelDefinition.attachmentsData[row, col] != 0)
                    {
                        AddAttachmentToPiece(assignedPiece, new GridPosition(col, row), levelDefinition.attachmentsData[row, col], false);
                    }

                    if (levelDefinition.blockersData[row,col] != 0)
                    {
                        AddAttachmentToPiece(assignedPiece, new GridPosition(col, row), levelDefinition.blockersData[row, col], false);
                    }
                    
                    // Placed at the cell's world position before assignment, so no drop animation
                    // is needed at level start.
                    assignedPiece.transform.position = cell.transform.position;
                    cell.AssignPiece(assignedPiece);
                }
            }
        }
        pathBuilder.BuildPaths(levelDefinition);
        movesFinder = new MovesFinder(swapPatterns);
        matchFinder = new MatchFinder(matchPatterns);

        cellHealthData = levelDefinition.cellAttachmentsHealthData;
        // First pass applying the level's health data to every cell.
        cellsContainer.IterateItems(ResetCell);

        // Make sure that there are no matches when all the levedata is processed.
        bool hasInitialMatch = true;
        // Only cells whose level value is 1 (random) are rerolled, so fixed pieces placed by the
        // level are never changed. The loop repeats until one pass rerolls nothing. A match made
        // only of fixed pieces therefore ends the loop unchanged. UpdateColorStates runs on every
        // pass so that rerolled pieces are seen by the finder.
        while (hasInitialMatch)
        {
            UpdateColorStates();
            var initialMatches = matchFinder.FindMatches(colorsState, latestSwap);
            hasInitialMatch = false;
            foreach (var match in initialMatches)
            {
                foreach (var matchCell in match.matchCells)
                {
                    if(gameGrid[matchCell.Row,matchCell.Column] == 1)
                    {
                        hasInitialMatch = true;
                        ReplacePieceAtPosition(matchCell, initialSpawn: true);
                    }
                }
            }
        }

        // Staggers the fade-in in a snake order starting at the bottom row. Even rows, counted
        // from the bottom, run left to right and odd ones right to left. In an 8×8 grid, row 6
        // column 3 gives delay 1, col 4 and (8 + 4) × 0.02 = 0.24 s.
        cellsContainer.IterateItems((c) =>
        {
            float initialAnimationDelay = 0.02f;

            var delay = cellsContainer.Size.Row - c.Position.Row - 1;
            var col = delay % 2 == 0 ? c.Position.Column : cellsContainer.Size.Column - c.Position.Column - 1;
            float cellInitialAnimDelay = (delay * cellsContainer.Size.Column + col) * initialAnimationDelay;

            currentTickQueue.PushEvent(new FadePieceEvent(c.Position, true), cellInitialAnimDelay);
        });
    }

    /// <summary>
    /// Queued events are processed before the state switch, so the flags and states they set count
    /// in this same frame.
    /// </summary>
    private void Update()
    {
        currentTickQueue.StartNextTick();
        while (!currentTickQueue.CurrentTickQueueEmpty())
        {
            ProcessEvent(currentTickQueue.PopEvent(Time.deltaTime));
        }

        // The flag is cleared before switching, so a transition inside the switch that sets it
        // again gets evaluated on the next frame.
        if (!isStateLocked && wasGridStateUpdated)
        {
            wasGridStateUpdated = false;
            switch (activeState)
            {
                case State.WaitForSwap:
                    //We need to wait for input from player
                    break;
                // Once no piece is swapping, any destruction started meanwhile, for example by an
                // activated bonus, sends the board to Destroy. Otherwise a swap endpoint sitting
                // on a bottom cell is notified, and CheckMatches decides between Destroy and
                // WaitForSwap.
                case State.Swap:
                    if (IsSwapFinished())
                    {
                        if (!IsDestructionFinished())
                        {
                            activeState = State.Destroy;
                        }
                        else
                        {
                            
                            if (latestSwap != null) 
                            {
                                var fromCell = GetCell(latestSwap.from);
                                var toCell = GetCell(latestSwap.to);

                                if (fromCell.IsBottom)
                                {
                                    fromCell.ReceiveEvent(new ReachedBottomEvent());
                                }

                                if (toCell.IsBottom)
                                {
                                    toCell.ReceiveEvent(new ReachedBottomEvent());
                                }
                            }

                            CheckMatches();
                        }
                    }

                    break;
                case State.FakeSwap:
                    if (IsSwapFinished())
                    {
                        activeState = State.WaitForSwap;
                    }

                    break;
                // When destruction ends, DropPieces queues one DropCellEvent per cell. The dirty
                // flag is set again so that Move is evaluated on the next frame.
                case State.Destroy:
                    if (IsDestructionFinished())
                    {
                        activeState = State.Move;
                        DropPieces();
                        wasGridStateUpdated = true;
                    }

                    break;
                // After movement stops, another drop round runs while some empty cell can still be
                // fed. Otherwise CheckMatches either starts a cascade in Destroy or settles in
                // WaitForSwap. The Destroy state then advances when a piece destruction completes,
                // because that handler sets the dirty flag.
                case State.Move:
                    if (IsMovementFinished())
                    {
                        if (HasCellsNeedingPieces())
                        {
                            DropPieces();
                        }
                        else
                        {
                            CheckMatches();
                        }
                    }

                    break;
                default:
                    break;
            }
        }
    }

    public Cell GetCell(GridPosition position)
    {
        return cellsContainer.GetElement(position);
    }

    /// <summary>
    /// Appends to results without clearing it. A cell is added only if every predicate accepts it,
    /// so with no predicates every cell is added. Order follows IterateItems.
    /// </summary>
    public void FindAllCell(List<GridPosition> results, params Predicate<Cell>[] predicates)
    {
        var predicatesList = predicates.ToList();
        cellsContainer.IterateItems((cell) =>
        {
            if (predicatesList.All(predicate => predicate(cell)))
            {
                results.Add(cell.Position);
            }
        });
    }

    /// <summary>
    /// Only a piece whose definition id is 10 plays the grid camera shake.
    /// </summary>
    private void OnDestroyPieceAnim(int id)
    {
        if (id == 10)
        {
            gridCamAnimator.Play("ShakeGridCam");
        }
    }

    /// <summary>
    /// The shake check uses the id of the cell's assigned piece even when the destroyed element is
    /// an attachment. Listeners get the element itself and the damage source.
    /// </summary>
    private void OnGridElementDestrustionStarted(Cell cell, IGridElement gridElement, IDamageSource damageSource)
    {
        OnDestroyPieceAnim(cell.AssignedPiece.GetDefinitionData().DefintionId);
        eventSender.SendEventToListeners(new GridElementDestroyedEvent(cell.Position, gridElement, damageSource));
    }

    /// <summary>
    /// A destroyed piece is disabled, detached from its cell and despawned together with its
    /// attachments, and the state is marked dirty. A destroyed attachment is removed from its host,
    /// and colorsState is refreshed because the host's match and swap capabilities can change once
    /// the attachment is gone.
    /// </summary>
    private void OnGridElementDestructionComplete(Cell cell, IGridElement gridElement)
    {
        if (gridElement is Piece)
        {
            var piece = gridElement as Piece;
            cell.ReceiveEvent(new DisableEvent());
            cell.ClearAssignedPiece();
            DespawnPiece(piece);
            wasGridStateUpdated = true;
        }
        else if (typeof(GridElementAttachment).IsAssignableFrom(gridElement.GetType()))
        {
            cell.AssignedPiece.RemoveAttachmentAndReset(gridElement as GridElementAttachment);
            colorsState.UpdateCellState(cell.Position, cell.PieceColor, cell.AssignedPiece.State.Capabilities.CanMatch, cell.AssignedPiece.State.Capabilities.CanSwap, cell.PieceUpdateTimestamp);
            DespawnAttachment(gridElement as GridElementAttachment);
        }
    }

    /// <summary>
    /// Sends one NearbyElementDestroyerEvent to each in-bounds orthogonal neighbour of the given
    /// positions. The event carries the offset that first reached that neighbour. Positions in the
    /// list can receive it too. With (2,2) and (3,2), cell (3,2) is reached from (2,2) with offset
    /// (1,0), and (2,2) from (3,2) with (-1,0).
    /// </summary>
    private void ReportNearbyDestruction(List<GridPosition> positions, IDamageSource originalSource)
    {
        var positionOffsetMap = new Dictionary<GridPosition, GridPosition>();
        
        void AddToPositionOffsetMap(GridPosition position, GridPosition offset)
        {
            if (position.WithinBounds(cellsContainer.Size) && !positionOffsetMap.ContainsKey(position) && !positionOffsetMap.ContainsKey(position))
            {
                positionOffsetMap.Add(position, offset);
            }
        }
        
        foreach (var position in positions)
        {
            foreach (var offset in offsets)
            {
                AddToPositionOffsetMap(position + offset.Value, offset.Value);
            }
        }

        foreach (var kv in positionOffsetMap)
        {
            var cellAt = GetCell(kv.Key);
            cellAt.ReceiveEvent(new NearbyElementDestroyerEvent(kv.Value, originalSource));
        }
    }

    /// <summary>
    /// Triggers a double-tap activation on every bonus piece and returns whether any existed. The
    /// state is left alone, since the activations raise their own events.
    /// </summary>
    public bool DestroyAllBonuses()
    {
        List<GridPosition> bonuses = new List<GridPosition>();
        FindAllCell(bonuses, cell => cell.AssignedPiece != null && cell.AssignedPiece.State.DefinitionData.IsBonus);
        if (bonuses.Count == 0)
        {
            return false;
        }
        foreach (var pos in bonuses)
        {
            Cell cell = GetCell(pos);
            cell.ReceiveEvent(new ActivateEvent(ActivationType.DoubleTap));
        }
        return true;
    }

    /// <summary>
    /// Anything that isn't an IGridEvent is dropped. Grid events are only queued, never handled at
    /// once, so they run in the next Update drain.
    /// </summary>
    public void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        IGridEvent gridEvent = multipurposeEvent as IGridEvent;
        if (gridEvent != null)
        {
            currentTickQueue.PushEvent(gridEvent);
        }
    }

    public void SubscribeForEvents(EventSystem.IEventListener listener, Type[] eventTypes)
    {
        eventSender.SubscribeForEvents(listener, eventTypes);
    }

    public void UnsubscribeFromEvents(EventSystem.IEventListener listener)
    {
        eventSender.UnsubscribeFromEvents(listener);
    }

    public void ClearAllListeners()
    {
        eventSender.ClearAllListeners();
    }

    /// <summary>
    /// Each event is tested against every branch in turn. An event type that matches several
    /// branches is handled by each of them, and an early return skips all later branches.
    /// </summary>
    public void ProcessEvent(IGridEvent gridEvent)
    {
        // A delayed spawn waits in the queue until the board is in WaitForSwap. It then switches
        // to Move and locks, which keeps the player from moving while particles fly.
        if (gridEvent is GridElementSpawnDelayed)
        {
            if (activeState != State.WaitForSwap)
            {
                currentTickQueue.PushEvent(gridEvent, 0, () => activeState == State.WaitForSwap);
                return;
            }
            else
            {
                var eventData = gridEvent as GridElementSpawnDelayed;

                var availableCellsPos = new List<GridPosition>();
                activeState = State.Move;
                LockState();
                
                // Explicit positions are used only if there are at least as many as ids and the
                // first one is set, one per id. Otherwise, cells matching the predicate are picked at
                // random, up to one per id.
                if (eventData.positions != null && eventData.positions.Length >= eventData.ids.Length && eventData.positions[0] != null)
                {
                    // With ids of length 3 and five positions, the first three positions are used,
                    // in order.
                    availableCellsPos = eventData.positions.Take(eventData.ids.Length).ToList();
                }
                else
                {
                    FindAllCell(availableCellsPos, eventData.predicate);

                    // Candidates are shuffled by random keys and cut to the number of ids. If
                    // fewer cells match the predicate, fewer elements are spawned and the
                    // remaining ids go unused.
                    availableCellsPos = availableCellsPos
                        .OrderBy(x => Random.Instance.Next())
                        .Take(eventData.ids.Length).ToList();
                }

                // Shared by every particle callback below. Each landing decrements it, and the
                // last one unlocks, returns to WaitForSwap and schedules a match check 0.2 s
                // later. With no positions at all, the unlock happens right here.
                var pendingCount = availableCellsPos.Count;
                if (pendingCount == 0)
                {
                    UnlockState();
                    activeState = State.WaitForSwap;
                }

                foreach (var pos in availableCellsPos)
                {
                    var cell = GetCell(pos);
                    

                    eventSender.SendEventToListeners(new RequestSpawnParticleEvent(
                        eventData.originPoint,
                        cellsContainer.CellToWorldPosition(pos),
                        eventData.particleId,
                        () =>
                        {
                            // The id is chosen by the position's index in availableCellsPos, so
                            // the list must not change once particles are sent.
                            var index = availableCellsPos.IndexOf(pos);
                            var id = eventData.ids[index];
                            var replaceEvent = new AddSpecialGameElement(pos, id);
                            currentTickQueue.PushEvent(replaceEvent);

                            if (--pendingCount <= 0)
                            {
                                UnlockState();
                                activeState = State.WaitForSwap;
                                currentTickQueue.PushEvent(new ForceCheckMatchesEvent(), 0.2f);
                            }
                        }, eventData.hideParticlesDelay));
                }

            }
        }

        // Copies the cell's current color, match and swap flags into colorsState and marks the
        // state dirty, so that the state machine sees the change.
        if (gridEvent is CellStateChangedEvent)
        {
            var stateSetEvent = gridEvent as CellStateChangedEvent;
            var cell = GetCell(stateSetEvent.GridPosition);
            colorsState.UpdateCellState(stateSetEvent.GridPosition, cell.PieceColor, cell.CanMatch, cell.CanSwap, cell.PieceUpdateTimestamp);
            wasGridStateUpdated = true;
        }

        // The destruction sound plays before listeners hear of the destroyed element.
        if (gridEvent is GridElementDestructionStartEvent)
        {
            var gridElementDestroyedEvent = gridEvent as GridElementDestructionStartEvent;
            PlaySoundForDestroyedElement(gridElementDestroyedEvent.GridElement.GetDefinitionData().DefintionId);
            OnGridElementDestrustionStarted(GetCell(gridElementDestroyedEvent.GridPosition), gridElementDestroyedEvent.GridElement, gridElementDestroyedEvent.DamageSource);
        }

        // A destruction that finishes while the board is idle, or during a hint wiggle, moves it
        // to Destroy so that refilling and match checks follow.
        if (gridEvent is GridElementDestructionCompleteEvent)
        {
            var gridElementDestroyedEvent = gridEvent as GridElementDestructionCompleteEvent;
            OnGridElementDestructionComplete(GetCell(gridElementDestroyedEvent.GridPosition), gridElementDestroyedEvent.GridElement);
            if (activeState == State.WaitForSwap || activeState == State.FakeSwap)
            {
                activeState = State.Destroy;
            }
        }

        if (gridEvent is DropCellEvent)
        {
            var dropCellEvent = gridEvent as DropCellEvent;
            DropCell(dropCellEvent.GridPosition);
        }
        
        // Used for bonuses created by matches, whose SpawnPieceEvent waits until the bonus cell is
        // empty. The piece is reset and shown after it is assigned, because CreatePiece is called
        // here without reset.
        if (gridEvent is SpawnPieceEvent)
        {
            var spawnPieceEvent = gridEvent as SpawnPieceEvent;
            var piece = CreatePiece(spawnPieceEvent.cellPosition, spawnPieceEvent.pieceTypeId);
            AssignPieceToCell(piece, GetCell(spawnPieceEvent.cellPosition));
            piece.ReceiveEvent(new ResetEvent());
            piece.ReceiveEvent(new ShowEvent());
        }
        
        if (gridEvent is ShowEffectEvent)
        {
            var showEffectEvent = gridEvent as ShowEffectEvent;
            if (showEffectEvent.effectObjectID != null)
            {
                var position = cellsContainer.CellToWorldPosition(showEffectEvent.position);
                EffectManager.ProcessEffect(position, showEffectEvent.effectObjectID, showEffectEvent.overrideEffectAnimDelaySec);
            }
        }

        // Converted into a ForceCheckMatchesEvent queued after callDelaySec.
        if (gridEvent is DelayedCheckMatchesEvent)
        {
            var delayedCheckMatchesEvent = gridEvent as DelayedCheckMatchesEvent;
            var checkMatchesEvent = new ForceCheckMatchesEvent();
            currentTickQueue.PushEvent(checkMatchesEvent, delayedCheckMatchesEvent.callDelaySec);
        }

        // Becomes power-up damage of strength 1 that waits until the board returns to WaitForSwap.
        if (gridEvent is DelayedDestroyElementEvent)
        {
            var delayedDestroyElementEvent = gridEvent as DelayedDestroyElementEvent;
            var destroyPieceEvent = new DamageCellEvent(delayedDestroyElementEvent.GridPosition, new DamageEvent(new PowerupDamageSource(1)));
            currentTickQueue.PushEvent(destroyPieceEvent, 0, () => activeState == State.WaitForSwap);
        }

        if (gridEvent is ForceCheckMatchesEvent)
        {
            CheckMatches();
        }

        // Marking the state dirty makes Update check on the next frame whether destruction has
        // already finished.
        if (gridEvent is ForceDestructionMode)
        {
            activeState = State.Destroy;
            wasGridStateUpdated = true;
        }

        // Activations that arrive mid-swap are re-queued until the state leaves Swap, so that the
        // swap animation is not interrupted.
        if (gridEvent is RequestGridElementActivationEvent)
        {
            if(activeState == State.Swap)
            {
                currentTickQueue.PushEvent(gridEvent as RequestGridElementActivationEvent, 0, () => activeState != State.Swap);
            } else
            {
                var actEvent = gridEvent as RequestGridElementActivationEvent;
                var actCell = GetCell(actEvent.GridPosition);
                actCell.ReceiveEvent(new ActivateEvent(actEvent.activationType));
            }
        }

        // The flip path needs pieceColor to hold a value and passes it on as the new piece id. The
        // reshuffle queues these events with a definition id in that slot. The plain path replaces
        // the piece and shows it at once.
        if (gridEvent is ReplacePieceEvent)
        {
            var replaceEvent = gridEvent as ReplacePieceEvent;
            if (replaceEvent.flip)
            {
                ReplacePieceWithFlip(replaceEvent.GridPosition, replaceEvent.pieceColor.Value);
            }
            else
            {
                ReplacePieceAtPosition(replaceEvent.GridPosition, replaceEvent.pieceColor);
                var cell = GetCell(replaceEvent.GridPosition);
                cell.ReceiveEvent(new ShowEvent());
            }
        }


        // Queues the effect, each single recolor and the delayed match check, all with zero delay
        // and in that order.
        if (gridEvent is RecolorPiecesEvent)
        {
            var recolorEvents = gridEvent as RecolorPiecesEvent;
            currentTickQueue.PushEvent(recolorEvents.showEffectEvent, 0);
            foreach (var recolorEvent in recolorEvents.recolorPieceEvents)
            {
                currentTickQueue.PushEvent(recolorEvent, 0);
            }
            currentTickQueue.PushEvent(recolorEvents.delayedCheckMatchesEvent, 0);
        }

        // The effect appears after callDelaySec and the piece is swapped after callDelaySec +
        // actionDelaySec. For example, 0.3 and 0.2 give the effect at 0.3 s and the replacement at
        // 0.5 s.
        if (gridEvent is RecolorPieceEvent)
        {
            var recolorEvent = gridEvent as RecolorPieceEvent;
            var showEffectEvent = new ShowEffectEvent(recolorEvent.position, recolorEvent.effectObjectID);
            currentTickQueue.PushEvent(showEffectEvent, recolorEvent.callDelaySec);
            var replaceEvent = new ReplacePieceEvent(recolorEvent.GridPosition, recolorEvent.pieceColor);
            currentTickQueue.PushEvent(replaceEvent, recolorEvent.callDelaySec + recolorEvent.actionDelaySec);
        }

        if (gridEvent is DamageCellEvent)
        {
            var damageEvent = gridEvent as DamageCellEvent;

            // Damage from a line source that is no longer active is discarded, so switching off
            // one LineDamageSource cancels every cell hit still queued for that line.
            if (damageEvent.DamageEvent.DamageSource is LineDamageSource lineDamageSource && !lineDamageSource.IsActive)
                return;

            var cell = GetCell(damageEvent.GridPosition);

            cell?.ReceiveEvent(damageEvent.DamageEvent);
            
        }
        
        // Starting a damage effect from an idle or wiggling board moves it to Destroy, so that the
        // usual refill and match cycle follows.
        if (gridEvent is ApplyDamageEffectEvent)
        {
            if (activeState == State.WaitForSwap || activeState == State.FakeSwap)
            {
                activeState = State.Destroy;
            }
            
            var damageEffectEvent = gridEvent as ApplyDamageEffectEvent;

            var lineSources = new List<(LineDamageSource source, float delay)>();
            var currentOrigin = damageEffectEvent.position;
            
            foreach(var sourceDefinition in damageEffectEvent.damageEffect.damageSources)
            {
                // Each line starts at the origin plus the definition's offset and walks in its
                // direction for at most maxLength cells, stopping at the grid edge. From (3,3), an
                // offset of (1,0), direction (1,0) and maxLength 3 in a 6-wide grid give (4,3) and
                // (5,3). A start outside the grid gives an empty line.
                var currentPos = currentOrigin + sourceDefinition.originPosition;
                var targetPositions = new List<GridPosition>();
                
                for (int i = sourceDefinition.maxLength; (i > 0) && (currentPos.WithinBounds(cellsContainer.Size)); --i)
                {
                    targetPositions.Add(currentPos);
                    currentPos += sourceDefinition.direction;
                }
                
                lineSources.Add((new LineDamageSource(damageEffectEvent.damageEffect.damage, targetPositions.ToArray()), sourceDefinition.delayInSec));
            }

            
            var showEffectEvent = new ShowEffectEvent(damageEffectEvent.position, damageEffectEvent.effectObjectID);
            currentTickQueue.PushEvent(showEffectEvent, damageEffectEvent.callDelaySec);
            
            // Every cell of a line shares that line's source and is damaged after callDelaySec
            // plus the line's own delay.
            foreach (var lineSource in lineSources)
            {
                foreach (var pos in lineSource.source.DamagePositions)
                {
                    try
                    {
                        var destroyPieceEvent = new DamageCellEvent(pos, new DamageEvent(lineSource.source));
                        currentTickQueue.PushEvent(destroyPieceEvent, damageEffectEvent.callDelaySec + lineSource.delay);
                    }
                    catch{
                        // ignored
                    }

                }
            }
        }

        if (gridEvent is ApplyColorBombEffectEvent)
        {
            ApplyColorBombEffectEvent colorBombEvent = gridEvent as ApplyColorBombEffectEvent;
            int? destroyColor = colorBombEvent.color;
            HashSet<Tuple<DamageEffectDefinition, int>> damageEffects = new HashSet<Tuple<DamageEffectDefinition, int>>();

            // Damage effects of the replacement piece prefabs are gathered into a set, so each
            // (definition, visual index) pair appears once. One of them is picked at random for
            // each hit cell.
            if(colorBombEvent.replaceIds != null)
            {
                foreach (var id in colorBombEvent.replaceIds)
                {
                    Piece pieceOnPos = spawner.piecesConfig.FindPiecePrefabById(id).GetComponent<Piece>();

                    if(pieceOnPos.damageEffectDefinition != null)
                    {
                        damageEffects.Add(new Tuple<DamageEffectDefinition, int>(pieceOnPos.damageEffectDefinition, pieceOnPos.damageVisualEffectIndex));
                    }
                }
            }

            // With no color given, the four neighbours are tried in random order, and the first
            // in-bounds colored piece gives the color. Failing that, the spawner supplies a random
            // spawnable color.
            if (destroyColor == null)
            {
                List<GridPosition> adjacentPosition = new List<GridPosition>();
                adjacentPosition.Add(gridEvent.GridPosition + GridPosition.Up);
                adjacentPosition.Add(gridEvent.GridPosition + GridPosition.Down);
                adjacentPosition.Add(gridEvent.GridPosition + GridPosition.Left);
                adjacentPosition.Add(gridEvent.GridPosition + GridPosition.Right);

                while (destroyColor == null && adjacentPosition.Count > 0)
                {
                    int randomIndex = UnityEngine.Random.Range(0, adjacentPosition.Count);
                    if (adjacentPosition[randomIndex].WithinBounds(cellsContainer.Size))
                    {
                        Cell adjacentCell = GetCell(adjacentPosition[randomIndex]);
                        if (adjacentCell.AssignedPiece != null && adjacentCell.AssignedPiece.State.DefinitionData.IsColored)
                        {
                            destroyColor = adjacentCell.AssignedPiece.State.DefinitionData.MatchColor;
                        }
                    }
                    adjacentPosition.RemoveAt(randomIndex);
                }

                if (destroyColor == null)
                {
                    destroyColor = spawner.GetRandomSpawnableColor();
                }
            }

            var availableCellsPos = new List<GridPosition>();

            // When the color is 1, every occupied cell qualifies, colored or not. Otherwise only
            // pieces with that match color do.
            FindAllCell(availableCellsPos, cell => cell.AssignedPiece != null && (destroyColor == 1 || cell.AssignedPiece.State.DefinitionData.MatchColor == destroyColor));

            var color = PieceUtils.ConvertIdToColor(destroyColor);

            int pendingCount = availableCellsPos.Count;

            // The board is locked only when there is at least one target. Each particle landing
            // decrements pendingCount, and the last one unlocks.
            if (pendingCount > 0)
            {
                LockState();
            }

            foreach (var pos in availableCellsPos)
            {
                DamageCellEvent destroyPieceEvent = new DamageCellEvent(pos, new DamageEvent(new PowerupDamageSource(1)));
                // Particle id 2 flies from the bomb to each target. On arrival it sets Destroy,
                // queues damage and the optional random effect, and notifies the target's
                // neighbours.
                RequestBezierParticles(colorBombEvent.GridPosition, pos, 2, () =>
                {
                    activeState = State.Destroy;
                    currentTickQueue.PushEvent(destroyPieceEvent);

                    if (damageEffects.Count > 0)
                    {
                        var rndEffect = damageEffects.ElementAt(UnityEngine.Random.Range(0, damageEffects.Count));
                        currentTickQueue.PushEvent(new ApplyDamageEffectEvent(pos, rndEffect.Item1, rndEffect.Item2));
                    }

                    ReportNearbyDestruction(new List<GridPosition> { pos }, new ColorBombDamageSource(1));

                    if (--pendingCount == 0)
                    {
                        UnlockState();
                    }

                }, 0, color);
            }
        }

        // A non-zero delay re-queues the same element with delay 0 after that many seconds.
        // Attachment ids go onto the piece already in the cell and are skipped if the cell is
        // empty. Any other id replaces the piece.
        if (gridEvent is AddSpecialGameElement)
        {
            var replaceEvent = gridEvent as AddSpecialGameElement;
            if (replaceEvent.delay != 0)
            {
                currentTickQueue.PushEvent(new AddSpecialGameElement(replaceEvent.position, replaceEvent.elementId, delay: 0), replaceEvent.delay);
            }
            else
            {
                if (spawner.IsAttachment(replaceEvent.elementId))
                {
                    var cell = GetCell(replaceEvent.position);
                    var piece = cell.AssignedPiece;
                    if (piece != null)
                    {
                        AddAttachmentToPiece(piece, replaceEvent.position, replaceEvent.elementId, true);
                        cell.ReceiveEvent(new ResetEvent());
                        cell.ReceiveEvent(new ShowEvent());
                    }
                }
                else
                {
                    ReplacePieceAtPosition(replaceEvent.GridPosition, replaceEvent.elementId);
                    var cell = GetCell(replaceEvent.GridPosition);
                    cell.ReceiveEvent(new ShowEvent());
                }
            }
        }

        if(gridEvent is ChangeLockedStateEvent)
        {
            var lockedStateEvent = gridEvent as ChangeLockedStateEvent;

            if (lockedStateEvent.locked)
            {
                LockState();
            } 
            else
            {
                UnlockState();
            }
        }

        // Plays a sound only when the element survives the hit. A destroyed element gets its sound
        // from the destruction-start branch.
        if (gridEvent is GridElementReceivedDamageEvent)
        {
            var receiveDamageEvent = gridEvent as GridElementReceivedDamageEvent;
            if (receiveDamageEvent.remainingHealth > 0)
            {
                PlaySoundForDestroyedElement(receiveDamageEvent.id);
            }
        }

        // Fade-in resets the cell, reapplying level health, before fading its piece in. Fade-out
        // requests the FadeOut animation on the piece. Exceptions in either path are swallowed.
        if(gridEvent is FadePieceEvent)
        {
            var fadeEvent = gridEvent as FadePieceEvent;
            if (fadeEvent.FadeIn == true)
            {
                try
                {
                    var cell = GetCell(fadeEvent.GridPosition);
                    ResetCell(cell);
                    var piece = cell.AssignedPiece;
                    piece?.ReceiveEvent(new FadeInEvent());
                }
                catch
                {
                    // ignored
                }
            }
            else
            {
                try
                {
                    var cell = GetCell(fadeEvent.GridPosition);
                    if (cell.AssignedPiece.GetAttachments().Count > 0)
                    {
                        Debug.LogWarning(cell.AssignedPiece.GetInstanceID());
                    }
                    var piece = cell.AssignedPiece;
                    piece?.ReceiveEvent(new PlayAnimationRequestedEvent(new GameElementAnimationRequest(GameElementAnimation.FadeOut, -1)));
                }
                catch
                {
                    // ignored
                }
            }
        }
    }

    /// <summary>
    /// Leaves the board in Destroy with the lock set and clears any selection. Nothing here unlocks
    /// it, so input stays refused.
    /// </summary>
    public void EndLevel()
    {
        activeState = State.Destroy;
        LockState();
        ResetSelectedCell();
    }

    /// <summary>
    /// Same bottom-up snake order as the level's fade-in, but with a 0.01 s step per cell.
    /// </summary>
    public void FadeOutPieces()
    {
        cellsContainer.IterateItems((c) =>
        {
            float initialAnimationDelay = 0.01f;

            var delay = cellsContainer.Size.Row - c.Position.Row - 1;
            var col = delay % 2 == 0 ? c.Position.Column : cellsContainer.Size.Column - c.Position.Column - 1;
            float cellInitialAnimDelay = (delay * cellsContainer.Size.Column + col) * initialAnimationDelay;

            currentTickQueue.PushEvent(new FadePieceEvent(c.Position, false), cellInitialAnimDelay);
        });
    }

    public void RequestBezierParticles(Vector3 fromPosition, Vector3 toPosition, int particleId, Action callback, float despawnDelay, Color particleColor)
    {
        eventSender.SendEventToListeners(new RequestSpawnParticleEvent(fromPosition, toPosition, particleId, callback, despawnDelay, particleColor));
    }
    
    /// <summary>
    /// Converts cell positions to world positions and forwards them to the world-space overload.
    /// </summary>
    public void RequestBezierParticles(GridPosition fromPosition, GridPosition toPosition, int particleId, Action callback, float despawnDelay, Color particleColor)
    {
        RequestBezierParticles(
            cellsContainer.CellToWorldPosition(fromPosition),
            cellsContainer.CellToWorldPosition(toPosition),
            particleId, callback, despawnDelay, particleColor);
    }

    /// <summary>
    /// Scans the whole grid, and a single piece still destroying keeps it false. IsMovementFinished
    /// and IsSwapFinished work the same way for dropping and swapping.
    /// </summary>
    private bool IsDestructionFinished()
    {
        var destructionFinished = true;
        cellsContainer.IterateItems((c) =>
        {
            if (c.AssignedPiece != null && c.AssignedPiece.State.Status.IsDestroying)
            {
                destructionFinished = false;
            }
        });
        return destructionFinished;
    }

    /// <summary>
    /// For each cell that needs a piece, walks upward. A droppable piece in a non-hole cell means
    /// the cell can be fed. A piece that cannot drop blocks that column. Empty cells and holes are
    /// skipped, and reaching the top edge counts as fed, since new pieces enter from above. The
    /// early return only ends the scan for the current cell.
    /// </summary>
    private bool HasCellsNeedingPieces()
    {
        bool needPieces = false;
        cellsContainer.IterateItems((c) => {
            if (c.NeedsPiece()) {
                var nextCellPosition = c.Position + offsets[SwipeDirection.Up];

                if (!nextCellPosition.WithinBounds(cellsContainer.Size))
                {
                    needPieces = true;
                    return;
                }

                Cell above = GetCell(nextCellPosition);

                bool found = false;
                while (!found)
                {
                    if (above.AssignedPiece != null && !above.IsHole && above.AssignedPiece.State.Capabilities.CanDrop)
                    {
                        needPieces = true;
                        found = true;
                    }
                    else if (above.AssignedPiece != null && !above.AssignedPiece.State.Capabilities.CanDrop)
                    {
                        found = true;
                    }
                    else if (nextCellPosition.WithinBounds(cellsContainer.Size))
                    {
                        nextCellPosition += offsets[SwipeDirection.Up];
                        if(nextCellPosition.WithinBounds(cellsContainer.Size))
                        {
                            above = GetCell(nextCellPosition);
                        } else
                        {
                            needPieces = true;
                            found = true;
                        }
                    }
                    else
                    {
                        needPieces = true;
                        found = true;
                    }
                }
            }
        });
        return needPieces;
    }

    private bool IsMovementFinished()
    {
        var movementFinished = true;
        cellsContainer.IterateItems((c) =>
        {
            if (c.AssignedPiece != null && c.AssignedPiece.State.Status.IsDropping)
            {
                movementFinished = false;
            }
        });
        return movementFinished;
    }

    private bool IsSwapFinished()
    {
        var swapFinished = true;
        cellsContainer.IterateItems((c) =>
        {
            if (c.AssignedPiece != null && c.AssignedPiece.State.Status.IsSwapping)
            {
                swapFinished = false;
            }
        });
        return swapFinished;
    }

    /// <summary>
    /// Listeners always get the next move, which can be null. Only when no move exists and at least
    /// three colored pieces remain is a reshuffle tried.
    /// </summary>
    public void PrepareGridBeforeWaitForSwap()
    {
        var nextMove = suggestedHint == null ? movesFinder.FindMove(colorsState) : suggestedHint;
        suggestedHint = null;
        eventSender.SendEventToListeners(new GridStateUpdateEvent(this, nextMove));
        if (nextMove == null)
        {
            List<GridPosition> allColoredPositions = new List<GridPosition>();
            FindAllCell(allColoredPositions, c => c.AssignedPiece != null && c.AssignedPiece.State.DefinitionData.IsColored);
            if (allColoredPositions.Count >= 3)
            {
                ReshufflePieces();
            }
        }
    }

    /// <summary>
    /// Pools every swappable, shuffleable, non-bonus piece with its id and color. The colors are
    /// repeatedly shuffled onto the same cells in a clone of colorsState until an arrangement has a
    /// move and no ready-made match. tryLimit is shared across both loops, for 100 tries in all.
    /// </summary>
    private void ReshufflePieces()
    {
        Swap reshuffleSwap = null;
        int tryLimit = 100;
        List<Tuple<int, int>> piecesPool = new List<Tuple<int, int>>();
        List<Cell> cellsPool = new List<Cell>();
        var initColorsState = colorsState.Clone() as GridColorsState;
        cellsContainer.IterateItems(cell =>
        {
            if (cell.AssignedPiece != null && cell.CanSwap
                && !cell.AssignedPiece.State.DefinitionData.IsBonus
                && cell.AssignedPiece.State.Capabilities.CanShuffle)
            {
                piecesPool.Add(new Tuple<int, int>(cell.AssignedPiece.State.DefinitionData.DefintionId, cell.AssignedPiece.State.DefinitionData.MatchColor));
                cellsPool.Add(cell);
            }
        });

        Match[] reshuffleMatches = new Match[0];
        bool noMoreMove = false;
        bool reshuffleOK = false;

        while (!noMoreMove && !reshuffleOK)
        {
            bool stopReshuffle = false;

            while (!stopReshuffle)
            {
                piecesPool.Shuffle();
                initColorsState = colorsState.Clone() as GridColorsState;
                for (int i = 0; i < piecesPool.Count; ++i)
                {
                    CellStatus previousCellState = initColorsState.GetCellState(cellsPool[i].Position);
                    initColorsState.UpdateCellState(cellsPool[i].Position, piecesPool[i].Item2, previousCellState.canMatch, previousCellState.canSwap, TimestampProvider.Timestamp);
                }
                reshuffleSwap = movesFinder.FindMove(initColorsState);
                reshuffleMatches = matchFinder.FindMatches(initColorsState);
                --tryLimit;
                if (tryLimit <= 0 || (reshuffleSwap != null && reshuffleMatches.Length == 0))
                {
                    stopReshuffle = true;
                }
            }
            // Reached with tryLimit at 0 after the 100th try. A layout that still has matches is
            // accepted, and a check is forced once the board is idle. A layout with a move and no
            // match is accepted. A layout with neither is a dead end only if the finders report
            // too little space or too few colors.
            if (tryLimit == 0)
            {
                if (reshuffleMatches.Length > 0)
                {
                    currentTickQueue.PushEvent(new ForceCheckMatchesEvent(), 0.5f, () => activeState == State.WaitForSwap);
                    reshuffleOK = true;
                }
                else
                {
                    if (reshuffleSwap == null)
                    {
                        noMoreMove = !movesFinder.HasEnoughSpaceForMatch(initColorsState) || !movesFinder.HasEnoughColorsForMatch(initColorsState);
                    } 
                    else
                    {
                        reshuffleOK = true;
                    }

                    // A dead end is still accepted when the spirit indicator can activate
                    // (listeners get OnlySpiritLeftEvent) or when any activatable piece remains on
                    // the board.
                    if (noMoreMove == true)
                    {
                        SpiritBonusIndicator indicator = FindObjectOfType<SpiritBonusIndicator>();
                        if (indicator != null && indicator.CanActivate)
                        {
                            eventSender.SendEventToListeners(new SpecialHintGameplayController.OnlySpiritLeftEvent());
                            noMoreMove = false;
                            reshuffleOK = true;
                        }
                        else
                        {
                            bool hasBonuses = false;
                            cellsContainer.IterateItems(c =>
                            {
                                if (c.AssignedPiece != null && c.AssignedPiece.State.Capabilities.CanActivate)
                                {
                                    hasBonuses = true;
                                }
                            });
                            if (hasBonuses)
                            {
                                noMoreMove = false;
                                reshuffleOK = true;
                            }
                        }
                    }

                }
            } 
            else
            {
                // Reached when a try succeeded before the limit. It is also reached on a second
                // outer pass, after tries ran out without a verdict: one more shuffle takes
                // tryLimit to -1, and that layout is accepted.
                reshuffleOK = true;
            }
        }
        // When no outcome saved the board, listeners get LevelCompleteEvent(false).
        if (noMoreMove)
        {
            eventSender.SendEventToListeners(new LevelCompleteEvent(false));
        }
        else if (reshuffleOK) {
            reshuffleAnim.transform.parent.gameObject.SetActive(true);
            reshuffleAnim.state.SetAnimation(0, "animation", false);
            float step = 0.05f;
            float delay = 1.5f;
            // Each pooled cell flips to its new piece id after 1.5 s plus 0.05 s per column + row,
            // so cell (3,2) flips at 1.75 s. colorsState takes the shuffled layout at once, ahead
            // of the visuals.
            for (int i = 0; i < piecesPool.Count; ++i)
            {
                currentTickQueue.PushEvent(
                new ReplacePieceEvent(cellsPool[i].Position, piecesPool[i].Item1, true),
                delay + step * (cellsPool[i].Position.Column + cellsPool[i].Position.Row));
            }
            colorsState = initColorsState.Clone() as GridColorsState;
        }
    }

    /// <summary>
    /// With no match, path followers advance, the board returns to WaitForSwap and hint or
    /// reshuffle logic runs. With matches, the state becomes Destroy, and the dirty flag is set
    /// later by destruction completions.
    /// </summary>
    public void CheckMatches()
    {
        matches = matchFinder.FindMatches(colorsState, latestSwap);

        if (matches.Length > 0)
        {
            activeState = State.Destroy;
        }
        else
        {
            MovePathFollowers();
            activeState = State.WaitForSwap;
            wasGridStateUpdated = true;
            PrepareGridBeforeWaitForSwap();
        }

        // Each match cell gets a MatchEvent, which carries the bonus's world position when the
        // match makes a bonus. A failure on one cell doesn't stop the others.
        foreach (var match in matches)
        {
            string logString = "Match : ";
            foreach (var matchCell in match.matchCells)
            {
                logString += matchCell;
                try
                {
                    Vector3? bonusPosition = null;
                    if (match.bonusId != null)
                    {
                        bonusPosition = cellsContainer.CellToWorldPosition(match.bonusPosition);
                    }
                    GetCell(matchCell).ReceiveEvent(new MatchEvent(bonusPosition, new MatchDamageSource(match.causedBySwap)));
                    logString += " + ";
                }
                catch
                {
                    logString += " - ";
                }
            }
            ReportNearbyDestruction(match.matchCells.ToList(), new MatchDamageSource(match.causedBySwap));
            if (match.bonusId != null)
            {
                SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent("ribbon_finished"));
                // The bonus spawn waits until the bonus cell has lost its old piece.
                currentTickQueue.PushEvent(new SpawnPieceEvent(match.bonusPosition, match.bonusId.Value),
                    0, () => GetCell(match.bonusPosition).AssignedPiece == null);
            }

            eventSender.SendEventToListeners(new MatchMadeEvent(match.matchCells, match.color, match.causedBySwap, latestSwap));
            
            // Cleared inside the loop, so only the first match's MatchMadeEvent carries the swap,
            // and later ones get null.
            latestSwap = null;
        }
    }

    /// <summary>
    /// Counts colored pieces by color. Because the comparison is strict, a tie keeps the color that
    /// reached the count first in iteration order: if red hits 3 before blue does, red is returned.
    /// Returns null when no colored piece exists.
    /// </summary>
    public int? FindFrequentColor()
    {
        Dictionary<int, int> colorOccurances = new Dictionary<int, int>();
        int? maxColor = null;
        var maxCount = 0;

        cellsContainer.IterateItems(cell =>
        {
            if (cell.AssignedPiece != null && spawner.piecesConfig.IsColoredPiece(cell.AssignedPiece.State.DefinitionData.DefintionId))
            {
                var color = cell.PieceColor.Value;
                if (!colorOccurances.ContainsKey(color))
                {
                    colorOccurances.Add(color, 0);
                }
                if (++colorOccurances[color] > maxCount)
                {
                    maxCount = colorOccurances[color];
                    maxColor = color;
                }
            }
        });
        return maxColor;
    }

    /// <summary>
    /// Full resync of colorsState from every cell, used when many cells may have changed at once.
    /// </summary>
    public void UpdateColorStates()
    {
        cellsContainer.IterateItems(cell =>
        {
            colorsState.UpdateCellState(cell.Position, cell.PieceColor, cell.CanMatch, cell.CanSwap, cell.PieceUpdateTimestamp);
        });
    }

    /// <summary>
    /// Queues cells from the bottom row upward. Each DropCell assigns its piece at once, so a later
    /// event for a higher cell sees the source it emptied and searches further up.
    /// </summary>
    public void DropPieces()
    {
        for (int row = cellsContainer.Size.Row - 1; row >= 0; row--)
        {
            for (int col = 0; col < cellsContainer.Size.Column; col++)
            {
                currentTickQueue.PushEvent(new DropCellEvent(new GridPosition(col, row)));                
            }
        }
    }

    /// <summary>
    /// Searches upward from an empty cell for something to fall into it. It tries straight up, then
    /// up-left, then up-right. visited holds the current path and visitedPositions the dead ends. A
    /// blocked step backtracks, and an emptied path means nothing can reach the cell.
    /// </summary>
    private void DropCell(GridPosition destination)
    {
        Cell bottomCell = GetCell(destination);

        if (bottomCell.NeedsPiece())
        {
            List<GridPosition> visited = new List<GridPosition>();
            List<GridPosition> visitedPositions = new List<GridPosition>();
            Piece targetPiece = null;
            Cell foundDropCell = null;

            GridPosition currentPosition = destination;
            
            bool found = false;

            // A step is allowed into an in-bounds cell that is not a dead end and is either empty
            // or holds a droppable piece, so the search can pass through pieces it does not take.
            Func<GridPosition, bool> hasSpace = (position) =>
            {
                if (!position.WithinBounds(cellsContainer.Size))
                {
                    return false;
                }
                if (visitedPositions.Contains(position))
                {
                    return false;
                }
                var cell = GetCell(position);
                return cell.AssignedPiece == null || cell.AssignedPiece.State.Capabilities.CanDrop;
            };
            
            while (!found)
            {
                bottomCell = GetCell(currentPosition);

                if (bottomCell.AssignedPiece != null && !bottomCell.IsHole && bottomCell.AssignedPiece.State.Capabilities.CanDrop)
                {
                    // A droppable piece with its own empty cell directly below, other than the
                    // cell the search came from, is left for that cell's own DropCellEvent, and
                    // the search climbs past it.
                    bool nextDown = false;
                    GridPosition belowPosition = currentPosition + GridPosition.Down;
                    if (belowPosition.WithinBounds(cellsContainer.Size))
                    {
                        nextDown = GetCell(belowPosition).NeedsPiece() &&
                                   belowPosition != visited[visited.Count - 1];
                    }

                    if (!nextDown)
                    {
                        found = true;
                        foundDropCell = GetCell(currentPosition);
                        targetPiece = foundDropCell.AssignedPiece;
                        continue;
                    }
                }
                
                visited.Add(currentPosition);
                
                GridPosition abovePosition = currentPosition + GridPosition.Up;
                // Reaching the top row ends the search there with no target piece, and a new piece
                // is spawned above the grid further down.
                if (abovePosition.Row < 0)
                {
                    found = true;
                    foundDropCell = GetCell(currentPosition);
                }                
                else if (hasSpace(abovePosition))
                {
                    currentPosition = abovePosition;
                }
                else
                {
                    abovePosition = currentPosition + GridPosition.Up + GridPosition.Left;
                    if (hasSpace(abovePosition))
                    {
                        currentPosition = abovePosition;
                    }
                    else
                    {
                        abovePosition = currentPosition + GridPosition.Up + GridPosition.Right;
                        if (hasSpace(abovePosition))
                        {
                            currentPosition = abovePosition;
                        }
                        else
                        {
                            // Dead end: the cell is marked, removed from the path, and the
                            // previous path cell is popped so the loop can process it again and
                            // try its other directions.
                            visitedPositions.Add(currentPosition);
                            visited.Remove(currentPosition);

                            if (visited.Count == 0)
                            {
                                found = true;
                            }
                            else
                            {
                                currentPosition = visited[visited.Count - 1];
                                visited.Remove(currentPosition);
                            }
                        }
                    }
                }
            }

            // Spawn new piece on top cell that doesn't have a piece.
            if (foundDropCell == null)
            {
                return;
            }
            if (targetPiece == null)
            {
                // A new piece starts one row above the grid (row -1) in the top cell's column and
                // travels down the path from there.
                targetPiece = CreatePiece(foundDropCell.Position, reset: true);
                targetPiece.transform.position = cellsContainer.CellToWorldPosition(new GridPosition(foundDropCell.Position.Column, -1));
            }

            if (targetPiece != null)
            {
                List<RouteSection> routeSections = new List<RouteSection>();
                // Reversed, the path runs from the cell just below the source to the destination.
                // The source cell itself is never in it. Each section holds the piece as a
                // temporary occupant of the cell it crosses.
                visited.Reverse();

                foreach (var gridPosition in visited)
                {
                    var section = new RouteSection(cellsContainer.CellToWorldPosition(gridPosition));
                    Cell sectionCell = GetCell(gridPosition);
                    section.canStartSection = sectionCell.CanHaveTemporaryPiece;
                    section.OnSectionStarted = () => sectionCell.SetTemporaryPiece(targetPiece);
                    section.OnSectionEnded = () => sectionCell.ClearTemporaryPiece();
                    routeSections.Add(section);
                }

                // For a bottom destination, both the last section's end handler and the completion
                // callback send ReachedBottomEvent.
                if (GetCell(destination).IsBottom)
                {
                    routeSections[routeSections.Count - 1].OnSectionEnded += () =>
                    {
                        targetPiece.ReceiveEvent(new ReachedBottomEvent());
                    };
                }

                Route route = new Route(routeSections);
                // Ownership changes before the piece moves: the source is cleared only if it still
                // owns the piece, which a new spawn does not, and the destination takes the piece
                // at once.
                if (foundDropCell && foundDropCell.AssignedPiece == targetPiece)
                {
                    foundDropCell.ClearAssignedPiece();
                }
                {
                    GetCell(destination).AssignPiece(targetPiece);
                }
                targetPiece.ReceiveEvent(new MoveViaRouteEvent(route, RouteMovementDefintion.RouteMovementType.Drop, () =>
                {
                    if (GetCell(destination).IsBottom)
                    {
                        targetPiece.ReceiveEvent(new ReachedBottomEvent());
                    }
                }));
            }
        }
    }
    
    public void ForceHintSwap(Swap swap)
    {
        suggestedHint = swap;
    }

    /// <summary>
    /// Each piece nudges 0.25 world units toward the other and back, twice. Cell assignments are
    /// left unchanged, and FakeSwap lasts until no piece is swapping.
    /// </summary>
    public void FakeSwapPieces(Swap swap)
    {
        activeState = State.FakeSwap;

        Vector3 movementTarget1 = cellsContainer.CellToWorldPosition(swap.from);
        Vector3 movementTarget2 = cellsContainer.CellToWorldPosition(swap.to);
        float offsetMagnitude = 0.25f;

        RouteSection startPositionSection = new RouteSection(movementTarget1);
        RouteSection endPositionSection = new RouteSection(movementTarget2);
        RouteSection offsetFromStart = new RouteSection(movementTarget1 + (movementTarget2 - movementTarget1).normalized * offsetMagnitude);
        RouteSection offsetFromEnd = new RouteSection(movementTarget2 + (movementTarget1 - movementTarget2).normalized * offsetMagnitude);
        List<RouteSection> routeSections1 = new List<RouteSection>
        {
            offsetFromStart,
            startPositionSection,
            offsetFromStart,
            startPositionSection
        };

        List<RouteSection> routeSections2 = new List<RouteSection>
        {
            offsetFromEnd,
            endPositionSection,
            offsetFromEnd,
            endPositionSection
        };

        Cell fromCell = GetCell(swap.from);
        Cell toCell = GetCell(swap.to);
        Piece fromPiece = fromCell.AssignedPiece;
        Piece toPiece = toCell.AssignedPiece;

        Route route1 = new Route(routeSections1);
        Route route2 = new Route(routeSections2);

        fromPiece.ReceiveEvent(new SwapEvent(route1, toPiece, RouteMovementDefintion.RouteMovementType.Hint, true));
        toPiece.ReceiveEvent(new SwapEvent(route2, fromPiece, RouteMovementDefintion.RouteMovementType.Hint, true));
    }
    
    /// <summary>
    /// Any swap involving an activatable piece counts as causing a match. Other swaps are tested on
    /// a clone of colorsState with the two cells exchanged. A swap without a match sends each piece
    /// to the other cell and back again.
    /// </summary>
    private void SwapPieces(Swap swap)
    {
        if (isStateLocked)
        {
            return;
        }

        ResetSelectedCell();

        activeState = State.Swap;

        RouteSection toMovementTarget = new RouteSection(cellsContainer.CellToWorldPosition(swap.to));
        RouteSection fromMovementTarget = new RouteSection(cellsContainer.CellToWorldPosition(swap.from));

        Cell fromCell = GetCell(swap.from);
        Cell toCell = GetCell(swap.to);
        Piece fromPiece = fromCell.AssignedPiece;
        Piece toPiece = toCell.AssignedPiece;

        bool hasBonus = false;
        bool isBonusCombined = false;
        bool causesMatch = false;

        if (fromPiece.State.Capabilities.CanActivate || toPiece.State.Capabilities.CanActivate)
        {
            hasBonus = true;
            causesMatch = true;

            if (fromPiece.State.Capabilities.CanActivate && toPiece.State.Capabilities.CanActivate)
            {
                isBonusCombined = true;
            }
        }

        if(!hasBonus)
        {
            var stateClone = colorsState.Clone() as GridColorsState;
            stateClone.SwapCells(swap.from, swap.to);
            causesMatch = matchFinder.FindMatches(stateClone, swap).Length > 0;
        }

        List<RouteSection> routeSections = new List<RouteSection>
        {
            toMovementTarget
        };

        List<RouteSection> routeSections2 = new List<RouteSection>
        {
            fromMovementTarget
        };

        if (!causesMatch)
        {
            routeSections.Add(fromMovementTarget);
            routeSections2.Add(toMovementTarget);
        }

        Route route1 = new Route(routeSections);
        Route route2 = new Route(routeSections2);

        // Except when two bonuses combine, the cells exchange pieces before the animation starts,
        // so later logic already sees the swapped layout. Only matching swaps record latestSwap
        // and send MoveMadeEvent.
        if (causesMatch)
        {
            if (!isBonusCombined)
            {
                fromCell.ClearAssignedPiece();
                toCell.ClearAssignedPiece();

                fromCell.AssignPiece(toPiece);
                toCell.AssignPiece(fromPiece);
            }


            latestSwap = swap;
            eventSender.SendEventToListeners(new MoveMadeEvent(MoveMadeEvent.MoveType.SwapAndMatch));
        }

        // Two bonuses stay in their cells. Each gets the attachment from the spawner's combination
        // result, and only the from cell receives the SwapEvent.
        if (isBonusCombined)
        {
            var attachment = spawner.GetCombineBounsesResult(fromPiece.GetDefinitionData().DefintionId, toPiece.GetDefinitionData().DefintionId);
            AddAttachmentToPiece(fromPiece, fromCell.Position, attachment.Item1, false);

            AddAttachmentToPiece(toPiece, toCell.Position, attachment.Item2, false);
            fromCell.ReceiveEvent(new SwapEvent(route1, toPiece, RouteMovementDefintion.RouteMovementType.Swap, false));
        }
        else
        {
            fromPiece.ReceiveEvent(new SwapEvent(route1, toPiece, RouteMovementDefintion.RouteMovementType.Swap, false));
            toPiece.ReceiveEvent(new SwapEvent(route2, fromPiece, RouteMovementDefintion.RouteMovementType.Swap, false));
        }
    }

    /// <summary>
    /// Always unsubscribes first, so enabling twice never adds the handlers twice.
    /// </summary>
    public void SetInputEnabled(bool enabled)
    {
        ClickDetector.OnClick -= ProcessClick;
        SwipeDetector.OnSwipe -= ProcessSwipe;
        if (enabled)
        {
            ClickDetector.OnClick += ProcessClick;
            SwipeDetector.OnSwipe += ProcessSwipe;
        }
    }

    /// <summary>
    /// Usually swaps the start cell with its neighbour in the swipe direction. If start and end
    /// fall in the same cell and the end is nearer that cell's centre, the swipe counts as arriving
    /// from the neighbour behind it. A right swipe inside (4,2) then swaps (3,2) with (4,2).
    /// </summary>
    public void ProcessSwipe(SwipeData data)
    {
        if (activeState != State.WaitForSwap)
            return;

        Vector3 pos1 = Camera.main.ScreenToWorldPoint(data.StartPosition);
        Vector3 pos2 = Camera.main.ScreenToWorldPoint(data.EndPosition);
        var cellStart = cellsContainer.WorldToCellPosition(pos1);
        var cellEnd = cellsContainer.WorldToCellPosition(pos2);

        Vector3 cellStartCenter = cellsContainer.CellToWorldPosition(cellStart);
        Vector3 cellEndCenter = cellsContainer.CellToWorldPosition(cellEnd);

        GridPosition positionToSwap = cellStart;

        if (cellStart == cellEnd)
        {
            float startRadius = (cellStartCenter - pos1).magnitude;

            if ((cellEndCenter - pos2).magnitude < startRadius)
            {
                positionToSwap = cellEnd - offsets[data.Direction];
            }
        }

        if (positionToSwap.WithinBounds(cellsContainer.Size))
        {
            var secondPos = positionToSwap + offsets[data.Direction];
            if (secondPos.WithinBounds(cellsContainer.Size) &&
                GetCell(positionToSwap).AssignedPiece?.State.Capabilities.CanSwap == true &&
                GetCell(secondPos).AssignedPiece?.State.Capabilities.CanSwap == true)
            {
                SwapPieces(new Swap(positionToSwap, secondPos));
            }
        }
    }

    private Cell selectedCellByClick;

    private Cell SelectedCellByClick
    {
        get
        {
            return selectedCellByClick;
        }
        // Selecting a cell shows the marker at that cell and notifies listeners every time, even
        // when the same cell is selected again. Null hides the marker.
        set
        {
            if (value == null)
            {
                selectedCellByClick = value;
                selectedCellVisualController.SetActive(false, default);
            }
            else
            {
                selectedCellByClick = value;
                selectedCellVisualController.SetActive(true, cellsContainer.CellToWorldPosition(selectedCellByClick?.Position));
                eventSender.SendEventToListeners(new CellSelectEvent());
            }
        }
    }

    private void ResetSelectedCell()
    {
        SelectedCellByClick = null;
    }

    public void ProcessClick(ClickData clickData)
    {
        if (clickData.IsOverUi)
            return;

        // A click that starts where the last swipe started or ended is ignored, so the touch
        // belonging to a swipe is not also taken as a tap.
        if (activeState != State.WaitForSwap || 
            SwipeDetector.LastSwipeData.StartPosition == clickData.StartPosition || 
            SwipeDetector.LastSwipeData.EndPosition == clickData.StartPosition)
        {
            return;
        }

        var pos = Camera.main.ScreenToWorldPoint(clickData.StartPosition);

        // A first click selects only an in-bounds cell holding a swappable piece. A click outside
        // the grid clears the selection.
        if (SelectedCellByClick == null)
        {
            GridPosition cellPosition = cellsContainer.WorldToCellPosition(pos);
            if (cellPosition.WithinBounds(cellsContainer.Size))
            {
                var cellAtPosition = cellsContainer.GetElement(cellPosition);
                if (cellAtPosition.AssignedPiece != null && cellAtPosition.AssignedPiece.State.Capabilities.CanSwap)
                {
                    SelectedCellByClick = cellAtPosition;
                }
            }
            else
            {
                ResetSelectedCell();
            }
        }
        else
        {
            GridPosition cellPosition = cellsContainer.WorldToCellPosition(pos);
            if (cellPosition.WithinBounds(cellsContainer.Size))
            {
                Cell clickedCell = cellsContainer.GetElement(cellPosition);

                // if in place double click
                if (SelectedCellByClick == clickedCell)
                {
                    if (clickedCell.AssignedPiece != null && clickedCell.AssignedPiece.State.Capabilities.CanActivate)
                    {
                        clickedCell.ReceiveEvent(new ActivateEvent(ActivationType.DoubleTap));
                        activeState = State.Destroy;
                        eventSender.SendEventToListeners(new MoveMadeEvent(MoveMadeEvent.MoveType.ActivateInPlace));
                    }
                    ResetSelectedCell();
                }
                // else if neighbour
                else if (
                    ((Mathf.Abs(SelectedCellByClick.Position.Column - clickedCell.Position.Column) +
                      Mathf.Abs(SelectedCellByClick.Position.Row - clickedCell.Position.Row)) == 1) &&
                    SelectedCellByClick.AssignedPiece?.State.Capabilities.CanSwap == true &&
                    clickedCell.AssignedPiece?.State.Capabilities.CanSwap == true)
                {
                    SwapPieces(new Swap(SelectedCellByClick.Position, clickedCell.Position));
                }
                else
                {
                    // The selection moves to the clicked cell without the swappable check applied
                    // on a first click.
                    SelectedCellByClick = cellsContainer.GetElement(cellPosition);
                }
            }
            else
            {
                ResetSelectedCell();
            }
        }
    }

    public void DisabeReshuffleAnimation()
    {
        reshuffleAnim.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null id gives a random normal piece, which receives initialSpawn and the position.
    /// Otherwise that exact id is spawned. The piece is parented under piecesRoot but not assigned
    /// to any cell. With reset it is reset and, unless this is the initial spawn, shown.
    /// </summary>
    private Piece CreatePiece(GridPosition spawnPosition, int? id = null, bool reset = false, bool initialSpawn = false)
    {
        Piece piece;
        if (id == null)
        {
            piece = spawner.SpawnRandomNormalPiece(initialSpawn, spawnPosition);
        } else
        {
            piece = spawner.SpawnPiece(id.Value);
        }
        piece.transform.SetParent(piecesRoot);
        if (reset)
        {
            piece.ReceiveEvent(new ResetEvent());
            if (!initialSpawn)
            {
                piece.ReceiveEvent(new ShowEvent());
            }
        }
        return piece;
    }

    /// <summary>
    /// Places and assigns the piece without resetting or showing it, which callers do themselves.
    /// </summary>
    private Piece CreatePieceOnCell(Cell cell, int? id = null, bool initialSpawn = false)
    {
        Piece piece = CreatePiece(cell.Position, id, initialSpawn: initialSpawn);
        AssignPieceToCell(piece, cell);
        return piece;
    }

    /// <summary>
    /// A linked attachment also puts a child attachment on the piece in each in-bounds offset cell.
    /// Each child points back to the parent and is listed in the parent's children, so
    /// DespawnAttachment can remove them together.
    /// </summary>
    private void AddAttachmentToPiece(Piece piece, GridPosition position, int attachmentId, bool reset)
    {
        var attachment = spawner.SpawnAttachment(attachmentId);
        piece.AddAttachment(attachment, reset);

        var attachmentLink = attachment.link;

        if (attachmentLink != null)
        {
            foreach (var childAttachmentOffset in attachmentLink.childAttachmentOffsets)
            {
                var childCellPosition = position + childAttachmentOffset;

                if (childCellPosition.WithinBounds(cellsContainer.Size))
                {
                    var childCellPiece = GetCell(childCellPosition).AssignedPiece;

                    var childAttachment = spawner.SpawnAttachment(attachmentLink.childAttachmentId);
                    childAttachment.link.parent = attachment;
                    attachmentLink.children.Add(childAttachment);

                    childCellPiece.AddAttachment(childAttachment);
                }
            }
        }
    }

    /// <summary>
    /// Attachments are despawned before the piece itself goes back to the spawner.
    /// </summary>
    private void DespawnPiece(Piece piece)
    {
        foreach (var attachment in piece.ClearAttachments())
        {
            DespawnAttachment(attachment);
        }
        spawner.DespawnPiece(piece);
    }

    /// <summary>
    /// Moves every attachment of the old piece onto the new one before the old piece is disabled
    /// and despawned.
    /// </summary>
    private void ReplacePiece(Piece oldPiece, Piece newPiece)
    {
        foreach (var attachment in oldPiece.ClearAttachments())
        {
            newPiece.AddAttachment(attachment);
        }
        oldPiece.ReceiveEvent(new DisableEvent());
        DespawnPiece(oldPiece);
    }

    /// <summary>
    /// The replacement runs inside the flip animation's callback, followed by the cell's unflip. An
    /// empty cell is left alone.
    /// </summary>
    private void ReplacePieceWithFlip(GridPosition position, int newPieceId)
    {
        var cell = GetCell(position);
        var oldPiece = cell.AssignedPiece;

        if (oldPiece == null)
        {
            return;
        }

        oldPiece.ReceiveEvent(new FlipPieceEvent(() =>
        {
            ReplacePieceAtPosition(position, newPieceId);
            cell.ReceiveEvent(new UnflipPieceEvent());
        }));
    }
    
    /// <summary>
    /// Detaches from the parent link, then removes each child from its host piece and despawns it
    /// recursively before despawning this attachment.
    /// </summary>
    private void DespawnAttachment(GridElementAttachment attachment)
    {
        attachment.transform.SetParent(piecesRoot);
        if (attachment.link != null)
        {
            attachment.link.parent = null;

            // Despawn child attachements.
            foreach (var childAttachment in attachment.link.children)
            {
                childAttachment.Parent.RemoveAttachmentAndReset(childAttachment);
                DespawnAttachment(childAttachment);
            }
        }

        spawner.DespawnAttachment(attachment);
    }

    private void RemovePieceFromCell(Cell cell)
    {
        var piece = cell.AssignedPiece;
        cell.ClearAssignedPiece();
        piece.ReceiveEvent(new DisableEvent());
        DespawnPiece(piece);
    }

    /// <summary>
    /// Snaps the piece to the cell's world position before assigning, so it does not move visibly.
    /// </summary>
    private void AssignPieceToCell(Piece piece, Cell cell)
    {
        piece.transform.position = cellsContainer.CellToWorldPosition(cell.Position);
        cell.AssignPiece(piece);
    }

    /// <summary>
    /// Keeps the old piece's attachments on the new one and resets the cell. The new piece is not
    /// shown here, so callers send ShowEvent, apart from initial spawns, which rely on the fade-in.
    /// </summary>
    public void ReplacePieceAtPosition(GridPosition position, int? newPieceId = null, bool initialSpawn = false)
    {
        var cell = GetCell(position);
        var oldPiece = cell.AssignedPiece;
        cell.ClearAssignedPiece();
        CreatePieceOnCell(cell, newPieceId, initialSpawn: initialSpawn);

        ReplacePiece(oldPiece, cell.AssignedPiece);
        cell.ReceiveEvent(new ResetEvent());
    }

    /// <summary>
    /// The last path point is the destination. The attachment moves between hosts at once, and both
    /// cells are refreshed in colorsState because each host's capabilities can change.
    /// </summary>
    public void MoveAttachmentAlongPath(GridElementAttachment attachment, GridPosition attachmentPosition, int numberOfSteps)
    {
        var path = pathBuilder.GetPathPoints(attachmentPosition, numberOfSteps);
        var fromCell = GetCell(attachmentPosition);
        var toCell = GetCell(path.Points[path.Points.Length - 1]);
        fromCell.AssignedPiece.RemoveAttachmentAndReset(attachment);
        toCell.AssignedPiece.AddAttachment(attachment, true);
        toCell.ReceiveEvent(new ResetEvent());
        foreach (var cell in new[] { fromCell, toCell })
        {
            colorsState.UpdateCellState(cell.Position, cell.PieceColor, cell.AssignedPiece.State.Capabilities.CanMatch, cell.AssignedPiece.State.Capabilities.CanSwap, cell.PieceUpdateTimestamp);
        }

        // At the path's end the follower is collected.
        if (path.IsFinal)
        {
            attachment.ReceiveEvent(new DamageEvent(new CollectPathItemDamageSource()));
        }
    }

    /// <summary>
    /// Once the board has settled, each path follower moves as many steps as the damage it took.
    /// </summary>
    private void MovePathFollowers()
    {
        // Followers are all collected before any of them moves, so that an attachment moved onto a
        // cell later in the iteration is not moved twice, and no attachment list changes while it
        // is being enumerated.
        var followers = new List<Tuple<GridElementAttachment, GridPosition, int>>();
        cellsContainer.IterateItems(cell =>
        {
            if (cell.AssignedPiece == null)
            {
                return;
            }
            foreach (var attachment in cell.AssignedPiece.GetAttachments())
            {
                if (attachment.damageableComponent is DamageablePathFollower follower && follower.MovementDistance() > 0)
                {
                    followers.Add(Tuple.Create(attachment, cell.Position, follower.MovementDistance()));
                }
            }
        });

        foreach (var follower in followers)
        {
            MoveAttachmentAlongPath(follower.Item1, follower.Item2, follower.Item3);
        }
    }

    private void PlaySoundForDestroyedElement(int elementId)
    {
        var soundId = spawner.piecesConfig.GetDestructionSoundForPieceId(elementId);
        SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent(soundId));
    }

    /// <summary>
    /// Debug path. It runs only in WaitForSwap, applies power-up damage at once rather than through
    /// the queue, and forces Destroy with the dirty flag set. Exceptions are swallowed.
    /// </summary>
    public void _DebugDestroyPiece(Vector2 mousePosition, string input)
    {
        if (!CanMakeMove)
            return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition);
        GridPosition gridPosition = cellsContainer.WorldToCellPosition(pos);

        try
        {
            Cell cell = GetCell(gridPosition);
            ProcessEvent(new DamageCellEvent(gridPosition, new DamageEvent(new PowerupDamageSource(1))));
            activeState = State.Destroy;
            wasGridStateUpdated = true;
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Debug path. Input that does not parse as an integer falls back to a random spawnable color.
    /// The cell is flipped to the id and an AddSpecialGameElement with the same id is queued as
    /// well.
    /// </summary>
    public void _DebugFlipPiece(Vector2 mousePosition, string input)
    {
        if (!CanMakeMove)
            return;

        int id;
        try
        {
            id = int.Parse(input);
        }
        catch
        {
            id = spawner.GetRandomSpawnableColor();
        }

        Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition);
        GridPosition gridPosition = cellsContainer.WorldToCellPosition(pos);

        try
        {
            Cell cell = GetCell(gridPosition);
            ReplacePieceWithFlip(gridPosition, id);
            ReceiveEvent(new AddSpecialGameElement(gridPosition, id));
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Debug path. It replays the whole board's fade-in; the clicked position is only read, not
    /// used.
    /// </summary>
    public void _DebugFadeIn(Vector2 mousePosition, string input)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition);
        GridPosition gridPosition = cellsContainer.WorldToCellPosition(pos);

        try
        {
            Cell cell = GetCell(gridPosition);

            cellsContainer.IterateItems((c) =>
            {
                float initialAnimationDelay = 0.02f;

                var delay = cellsContainer.Size.Row - c.Position.Row - 1;
                var col = delay % 2 == 0 ? c.Position.Column : cellsContainer.Size.Column - c.Position.Column - 1;
                float cellInitialAnimDelay = (delay * cellsContainer.Size.Column + col) * initialAnimationDelay;

                currentTickQueue.PushEvent(new FadePieceEvent(c.Position, true), cellInitialAnimDelay);
            });
        }
        catch
        {
            // ignored
        }
    }

    public void _DebugFadeOut(Vector2 mousePosition, string input)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition);
        GridPosition gridPosition = cellsContainer.WorldToCellPosition(pos);
    }

    /// <summary>
    /// Debug path that reshuffles right away, whatever the current state.
    /// </summary>
    public void _DebugReshuffle(Vector2 mousePosition, string input)
    {
        ReshufflePieces();
    }
}
