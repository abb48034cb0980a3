/*
 * Handles blocker cells read from the level definition. New pieces may spawn with an unlocker
 * attachment, and each destroyed unlocker sends particles that damage one blocker of the current
 * step. When a step's count reaches its cost, all of that step's blockers are removed. After the
 * last step, the remaining unlockers are destroyed and spawning stops. The spawner callback and
 * ReceiveEvent share the unlockStep, collectedUnlocks and unlockersOnGrid counters.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using EventSystem;

public class BlockersController : IEventSender, IEventListener
{
    EventSystem.EventSender eventSender;

    public BlockersController(LevelLoader.LevelDefinition levelDefiniton, CellsGrid grid, Transform indicatorTarget)
    {
        unlockStep = 1;
        maxUnlockStep = 3;
        // Sticker offsets for health stages 4, 3 and 2, the only stages ReceiveEvent can compute
        // while a step costs three unlocks per blocker.
        stickerDestinationOffsetsByHealth = new Dictionary<int, Vector3>() {
            {4, new Vector3(-0.254f,-0.221f, 0)},
            {3, new Vector3(0.015f,-0.221f, 0)},
            {2, new Vector3(0.289f,-0.221f, 0)}
        }; ;

        this.grid = grid;
        indicator = indicatorTarget;

        eventSender = new EventSystem.EventSender();
        grid.SubscribeForEvents(this, new Type[]
        {
            typeof(GridElementDestroyedEvent)
        });

        unlockersOnGrid = 0;
        unlockCosts = new Dictionary<int,int>();
        blockerPositions = new Dictionary<int, List<GridPosition>>();
        blockerPositions.Add(1, new List<GridPosition>());
        blockerPositions.Add(2, new List<GridPosition>());
        blockerPositions.Add(3, new List<GridPosition>());
        // blockersData is indexed row first, and each GridPosition is built with the column first.
        // Unlockers already placed in the level count toward unlockersOnGrid.
        for (int i=0;i<levelDefiniton.height;i++)
        {
            for (int j = 0; j < levelDefiniton.width; j++)
            {
                switch(levelDefiniton.blockersData[i,j])
                {
                    case unlockerId:
                        unlockersOnGrid++;
                        break;
                    case blocker1Id:
                        blockerPositions[1].Add(new GridPosition(j,i));
                        break;
                    case blocker2Id:
                        blockerPositions[2].Add(new GridPosition(j, i));
                        break;
                    case blocker3Id:
                        blockerPositions[3].Add(new GridPosition(j, i));
                        break;
                    default:
                        break;
                }
            }
        }

        maxUnlockersOnGrid = levelDefiniton.blockersProperties.maxCount;
        // Each blocker takes three unlocks, one per health stage, so a group of 2 blockers costs
        // 6.
        unlockCosts.Add(1, blockerPositions[1].Count * 3);
        unlockCosts.Add(2, blockerPositions[2].Count * 3);
        unlockCosts.Add(3, blockerPositions[3].Count * 3);

        unlockStep = 1;
        // Replaces the value set above. The step count equals the number of non-empty blocker
        // groups, which take steps 1 upwards in their order.
        maxUnlockStep = 0;
        // Copied to a list first because the loop writes back into blockerPositions and
        // unlockCosts while enumerating.
        foreach (var locker in new List<KeyValuePair<int, List<GridPosition>>>(blockerPositions))
        {
            if (locker.Value.Count > 0)
            {
                maxUnlockStep++;
                // Example: if groups 1 and 3 are filled and group 2 is empty, step 2 takes group
                // 3's cost and cells, and maxUnlockStep is 2. With no blockers, maxUnlockStep
                // stays 0 and the guards disable the controller.
                unlockCosts[maxUnlockStep] = unlockCosts[locker.Key];
                blockerPositions[maxUnlockStep] = locker.Value;
            }
        }
        collectedUnlocks = 0;

        grid.spawner.SetGetSpecialAttachmentId(new GridElementSpawner.MaybeGetSpecialAttachmnetId[] { this.MaybeGetSpecialAttachmentIdEvent });
    }

    public int? MaybeGetSpecialAttachmentIdEvent(bool initalSpawn, int pieceId)
    {
        if (initalSpawn)
        {
            // no attachments on init;
            return null;
        }

        if (unlockStep > maxUnlockStep)
        {
            // no more locker can spawn;
            return null;
        }

        if (collectedUnlocks > unlockCosts[unlockStep] && unlockStep == maxUnlockStep)
        {
            // last step, should be handled separately
            return null;
        }

        if (pieceId < 2 || pieceId > 8)
        {
            // wrong piece
            return null;
        }

        if (unlockersOnGrid < maxUnlockersOnGrid)
        {
            // Chance falls as unlockers accumulate. Example: a cap of 4 with 1 present gives 0.75,
            // which scales to 7500; the integer roll over 0 to 9999 passes for 0..7500. A cap of 0
            // never reaches this division.
            float chance = (float)(maxUnlockersOnGrid - unlockersOnGrid) / maxUnlockersOnGrid;

            chance *= ChanceMult;
            
            int random = UnityEngine.Random.Range(0, ChanceMult);
            if (random <= chance)
            {
                unlockersOnGrid++;
                return unlockerId;
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    public void ClearAllListeners()
    {
        eventSender.ClearAllListeners();
    }

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (!(multipurposeEvent is GridElementDestroyedEvent eventArgs))
            return;

        if (unlockStep > maxUnlockStep)
        {
            // no more locker can spawn;
            return;
        }

        if (collectedUnlocks > unlockCosts[unlockStep] && unlockStep == maxUnlockStep)
        {
            // last step, should be handled separately
            return;
        }

        if (eventArgs.GridElement.GetDefinitionData().DefintionId == unlockerId)
        {
            unlockersOnGrid--;
            // Targets are worked out on copies because the step only advances inside the particle
            // callback. Unlocks collected while a finished step awaits that callback spill into
            // the next step. Example: step 1 costs 6 and 6 are counted; a seventh gives
            // localUnlockStep 2 and localCollectedUnlocks 1.
            int localUnlockStep = unlockStep;            
            int localCollectedUnlocks = collectedUnlocks + 1;

            if (collectedUnlocks >= unlockCosts[unlockStep])
            {
                localUnlockStep++;
                if (localUnlockStep > maxUnlockStep)
                {
                    // Surplus after the last step is dropped, though the unlocker was already
                    // subtracted from unlockersOnGrid.
                    return;
                }
                localCollectedUnlocks -= unlockCosts[unlockStep];
            }

            // Counted now rather than in the callback, so further destroyed unlockers see it
            // before that callback runs.
            collectedUnlocks++;

            // Unlocks cycle through the step's blockers and lower their health each full round.
            // Example with 2 blockers: unlocks 1-6 give index 0,1,0,1,0,1 and health 4,4,3,3,2,2.
            int blockIndex = (localCollectedUnlocks-1) % blockerPositions[localUnlockStep].Count;
            int healthStage = 4 - (localCollectedUnlocks - 1) / blockerPositions[localUnlockStep].Count;

            Vector3 worldSource = grid.CellsContainer.CellToWorldPosition(eventArgs.GridPosition);
            Vector3 worldDestination = grid.CellsContainer.CellToWorldPosition(blockerPositions[localUnlockStep][blockIndex])+ stickerDestinationOffsetsByHealth[healthStage];

            // The callback reads unlockStep and collectedUnlocks when it runs, so it sees every
            // unlock counted in the meantime.
            grid.RequestBezierParticles(worldSource, worldDestination, 3, 
                () => 
                {
                    grid.GetCell(blockerPositions[localUnlockStep][blockIndex]).ReceiveEvent(new DamageEvent(new RemoveBlockerDamageSource(healthStage, 1)));

                    if (unlockStep <= maxUnlockStep && collectedUnlocks >= unlockCosts[unlockStep])
                    {
                        foreach(var position in blockerPositions[unlockStep])
                        {
                            grid.GetCell(position).ReceiveEvent(new RemoveBlockerEvent());
                        }
                        grid.ReceiveEvent(new ForceDestructionMode());
                        if (unlockStep == maxUnlockStep)
                        {
                            // destroy all unlockers with 1 second delay
                            List<GridPosition> cells = new List<GridPosition>();

                            grid.FindAllCell(cells, new Predicate<Cell>[]
                            {
                                (Cell cell) => cell.AssignedPiece!=null && cell.AssignedPiece.GetAttachments().Count>0 && cell.AssignedPiece.GetAttachments()[0].GetDefinitionData().DefintionId ==unlockerId
                            });

                            foreach (var cellPosition in cells)
                            {
                                grid.GetCell(cellPosition);
                                grid.ReceiveEvent(new DelayedDestroyElementEvent(cellPosition));
                            }
                            grid.ReceiveEvent(new DelayedCheckMatchesEvent(1));

                            // Moves past maxUnlockStep so both guards stop spawning and event
                            // handling for good.
                            unlockStep = 999;
                        }
                        else
                        {
                            // Surplus carries over: a cost of 6 with 7 collected leaves 1 for the
                            // next step.
                            collectedUnlocks -= unlockCosts[unlockStep];
                            unlockStep++;
                        }
                    }
                }, 0, Color.white);
        }
    }

    public void SubscribeForEvents(IEventListener listener, Type[] eventTypes)
    {
        eventSender.SubscribeForEvents(listener, eventTypes);
    }

    public void UnsubscribeFromEvents(IEventListener listener)
    {
        eventSender.UnsubscribeFromEvents(listener);
    }

    /// <summary>
    /// Cell values in blockersData and the element definition ids this controller matches.
    /// </summary>
    private const int blocker1Id = 30;
    private const int blocker2Id = 31;
    private const int blocker3Id = 32;
    private const int unlockerId = 33;

    private const int ChanceMult = 10000;

    /// <summary>
    /// Unlockers now on the grid, including those placed by the level; capped by the level's
    /// maxCount.
    /// </summary>
    private int unlockersOnGrid;
    private int maxUnlockersOnGrid;

    /// <summary>
    /// One-based current step; set to 999 once the last step completes.
    /// </summary>
    private int unlockStep;
    private int maxUnlockStep;
    /// <summary>
    /// Unlocks counted toward the current step, including ones whose callback has not run yet.
    /// </summary>
    private int collectedUnlocks;

    private Dictionary<int, int> unlockCosts;
    private Dictionary<int, List<GridPosition>> blockerPositions;

    private Dictionary<int, Vector3> stickerDestinationOffsetsByHealth;

    private CellsGrid grid;
    private Transform indicator;
}
