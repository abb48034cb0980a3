/*
 * Drives tutorial hints on chosen levels as a small state machine for each level. Init reads the
 * current level index, forces the swap the first hint points to (and pre-charges the spirit on
 * some levels), then requests the hint for step 0. ReceiveEvent advances currentStep when the
 * event a level expects arrives: each advance hides the current hint, sometimes forces the next
 * swap, and requests the hint for the new step, while a level's last expected event only hides the
 * hint. Skip, spirit-only and spirit-click events are handled before the level switch, and Suspend
 * and Unsuspend hide and re-request the hint.
 */
using UnityEngine;

public class SpecialHintGameplayController : HintSceneController, EventSystem.IEventListener, ISuspendable
{
    /// <summary>
    /// Set in Init from the current level index. It stays -1 until then, which matches no case, so
    /// events received earlier change nothing in the switch.
    /// </summary>
    private int levelId = -1;
    
    /// <summary>
    /// Assigned by the spawner's callback, so HideHint and Suspend act on whichever hint arrived
    /// last, including the spirit hint.
    /// </summary>
    HintController currentLevelHint;

    /// <summary>
    /// Tutorial step within the level. It is also passed to the spawner as the second argument of
    /// each hint request.
    /// </summary>
    int currentStep = 0;
    /// <summary>
    /// True while the hint raised by OnlySpiritLeftEvent is up, so that the next spirit click hides
    /// it.
    /// </summary>
    bool isShowingSpiritHint;
    /// <summary>
    /// Kept between Suspend and Unsuspend to decide whether a hint is requested again.
    /// </summary>
    bool wasHintShownOnSuspend;
    
    public void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is SkipClickEvent)
        {
            // 99 matches no step check in any level, so after a skip no later event advances a
            // step or forces a swap.
            currentStep = 99;
            HideHint();
            return;
        }

        if (multipurposeEvent is OnlySpiritLeftEvent)
        {
            HideHint();
            // Uses 10000 for both the values that SpawnHintByLevelId fills with level id and step,
            // whatever the current level. The callback replaces currentLevelHint, so later hides
            // act on this hint.
            hintsSpawner.ReceiveEvent(new RequestShowHintEvent(10000, 10000, new Vector3(),false, 0,  (hint) => {  currentLevelHint = hint; },  uiCamera ,new Vector3(), ToggleOkEvent, ToggleSkipEvent)); 
            isShowingSpiritHint = true;
            return;
        }
        
        // There is no return here: the spirit click also reaches the level switch, where levels 5,
        // 9, 27 and 39 react to it.
        if (multipurposeEvent is ClickSpiritData && isShowingSpiritHint)
        {
            isShowingSpiritHint = false;
            HideHint();
        }

        // Within a case the step checks are not exclusive. After MoveToNextStep the next step's
        // check runs on the same event, and a break inside an if only ends that chain early.
        switch (levelId)
        {
            case 1:
                // Level 1: a match caused by a swap moves to step 1, OK moves to step 2, and OK
                // there hides the hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    MoveToNextStep();
                }
                if (currentStep == 1 && multipurposeEvent is OkClickEvent)
                {
                    MoveToNextStep();
                    break;
                }

                if (currentStep == 2 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
                break;
            case 2:
                // Level 2 forces a new swap with each advance: (3,5)->(4,5) after the first swap
                // match, then (7,3)->(8,3) once piece type 12 is destroyed.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    ForceHint(3,5,4,5);
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 12)
                {
                    ForceHint(7, 3, 8, 3);
                    MoveToNextStep();
                }

                // Needs color 2 and exactly four matched cells; any other swap match leaves step 2
                // as it is.
                if (currentStep == 2 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap &&
                    (multipurposeEvent as MatchMadeEvent).Color == 2 && (multipurposeEvent as MatchMadeEvent).MatchCells.Length == 4)
                {
                    ForceHint(7, 3, 7, 4);
                    MoveToNextStep();
                }
                
                // Destroying piece type 11 at step 3 only hides the hint; the step does not
                // advance.
                if (currentStep == 3 && multipurposeEvent is GridElementDestroyedEvent &&
                    (multipurposeEvent as GridElementDestroyedEvent).PieceType == 11)
                {
                    HideHint();
                }
                break;
            case 3:
                // Level 3: the first swap match forces (4,8)->(4,7), destroying type 10 advances
                // again, and OK moves to step 3.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    ForceHint(4,8,4,7);
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 10)
                {
                    MoveToNextStep();
                }

                // Step 3 has no check in this case, so the hint requested for it stays until a
                // skip, a suspend or the spirit path hides it.
                if (currentStep == 2 && multipurposeEvent is OkClickEvent)
                {
                    MoveToNextStep();
                    break;
                }
                break;
            case 4:
                // Level 4: the first swap match forces (6,6)->(6,5), and destroying type 12 hides
                // the hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    ForceHint(6,6,6,5);
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 12)
                {
                    HideHint();
                    break;
                }
                break;
            case 5:

                // Level 5 has no swap step: destroying type 11 advances, and a spirit click,
                // helped by the pre-charge in Init, hides the hint.
                if (currentStep == 0 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 11)
                {
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is ClickSpiritData)
                {
                    HideHint();
                    break;
                }
                break;
            
            case 6:
                // Level 6: the first swap match forces (3,7)->(3,8), destroying type 13 advances,
                // and OK hides the hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    ForceHint(3,7,3,8);
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 13)
                {
                    MoveToNextStep();
                }

                if (currentStep == 2 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
                break;
            
            case 7:
                // Level 7: the first swap match forces (4,2)->(4,3), and destroying type 12 hides
                // the hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    ForceHint(4,2,4,3);
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 12)
                {
                    HideHint();
                    break;
                }
                break;
            
            case 9:
                // Level 9: destroying type 10 advances, a spirit click advances again, and OK
                // hides the hint.
                if (currentStep == 0 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 10)
                {
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is ClickSpiritData )
                {
                    MoveToNextStep();
                }

                if (currentStep == 2 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                } 
                break;

            case 12:
                // Level 12 never advances; the first swap match only hides the step-0 hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    HideHint();
                    break;
                }

                break;

            case 16:
            {
                // Level 16: the first swap match advances without forcing a swap, and OK hides the
                // hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    MoveToNextStep();
                } 

                if (currentStep == 1 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
            }

                break;
            
            case 17:
            { 
                // Level 17, like level 12, only hides the step-0 hint on the first swap match.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    HideHint();
                    break;
                }

                break;  
            }
            
            case 25:
                // Level 25: the break after each advance lets one event move at most one step.
                // Both swap steps force (4,6)->(4,7).
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap)
                {
                    ForceHint(4,6,4,7);
                    MoveToNextStep();
                    break;
                }

                if (currentStep == 1 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap && (multipurposeEvent as MatchMadeEvent).Color == 5)
                {
                    ForceHint(4,6,4,7);
                    // Asks the boss goal to spawn an element at cell (5,6), so this call needs a
                    // BossLevelGoal in the scene.
                    ForceSpawnEnemy(5,6);
                    MoveToNextStep();
                    break;
                }

                // Destroying piece type 35 ends level 25's tutorial by hiding the hint.
                if (currentStep == 2 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 35)
                {
                    HideHint();
                    break;
                } 
                break;
            case 27:
            {
                // Levels 27 and 39 share one flow: destroying type 10 advances, and a spirit click
                // hides the hint.
                if (currentStep == 0 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 10)
                {
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is ClickSpiritData )
                {
                    HideHint();
                    break;
                } 
            }
                break;
            
            case 32:
                // Level 32: destroying type 58 advances, and OK hides the hint.
                if (currentStep == 0 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 58)
                {
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is  OkClickEvent)
                {
                    HideHint();
                    break;
                } 

                break;
            case 39:
                if (currentStep == 0 && multipurposeEvent is GridElementDestroyedEvent && (multipurposeEvent as GridElementDestroyedEvent).PieceType == 10)
                {
                    MoveToNextStep();
                }

                if (currentStep == 1 && multipurposeEvent is ClickSpiritData )
                {
                    HideHint();
                    break;
                } 

                break;
            
            case 1001:
                // Only OK at step 0 hides the hint; Init forces no swap for this level.
                if (currentStep == 0 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
                break;
            
            case 1009:
                // Here the step advances before the swap is forced, so the step-1 hint is
                // requested first and then (4,6)->(5,6) is forced.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap && (multipurposeEvent as MatchMadeEvent).Color == 7)
                {
                    MoveToNextStep();
                    ForceHint(4,6,5,6);
                }

                // A swap match of color 5 advances to step 2, and OK there hides the hint.
                if (currentStep == 1 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap && (multipurposeEvent as MatchMadeEvent).Color == 5)
                {
                    MoveToNextStep();
                }

                if (currentStep == 2 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
                break;
            
            case 1017:
                // Level 1017: a color 6 swap match forces (6,0)->(6,1), then a color 5 swap match
                // forces (2,0)->(2,1).
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap  && (multipurposeEvent as MatchMadeEvent).Color == 6)
                {
                    MoveToNextStep();
                    ForceHint(6,0,6,1);
                    
                }
                if (currentStep == 1 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap && (multipurposeEvent as MatchMadeEvent).Color == 5)
                {
                    MoveToNextStep();
                    ForceHint(2,0,2,1);
                }
                // Destroying type 12 moves to step 3, where OK hides the hint.
                if (currentStep == 2 && multipurposeEvent is GridElementDestroyedEvent &&  (multipurposeEvent as GridElementDestroyedEvent).PieceType == 12)
                {
                    
                    MoveToNextStep();
                }

                if (currentStep == 3 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
                break;
                
                
            case 1025:
                // Level 1025: a color 3 swap match forces (7,4)->(8,4), a color 2 swap match
                // advances, and OK hides the hint.
                if (currentStep == 0 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap  && (multipurposeEvent as MatchMadeEvent).Color == 3)
                {
                    MoveToNextStep();
                    ForceHint(7,4,8,4);
                    break;
                }
                 if (currentStep == 1 && multipurposeEvent is MatchMadeEvent && (multipurposeEvent as MatchMadeEvent).CausedBySwap  && (multipurposeEvent as MatchMadeEvent).Color == 2)
                 {
                     MoveToNextStep();
                     break;
                 }
                 if (currentStep == 2 && multipurposeEvent is OkClickEvent)
                 {
                     HideHint();
                     break;
                 }

                break;
            
            case 10000:
                // Hides the hint on OK only when the level index itself is 10000 and the step is
                // 0.
                if (currentStep == 0 && multipurposeEvent is OkClickEvent)
                {
                    HideHint();
                    break;
                }
                break;
        }
    }
    
    //Jakmile je scéna inicializována, ukaž první nápovědu.
    public override void Init(Camera camera)
    {
        // The base init runs first; uiCamera is then set to the same camera, which each hint
        // request passes to the spawner.
        base.Init(camera);
        
        uiCamera = camera;

        // Reads the global user data with no null check, so it must exist before Init is called.
        levelId = GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex;
        
        // Forces the swap the step-0 hint points to. Levels 1 and 1001 force none, and levels with
        // no case here only get the hint request.
        switch (levelId)
        {
            case 1:
                break;
            case 2:
                ForceHint(4,4,4,5);
                break;
            case 3:
                ForceHint(4,5,4,6);
                break;
            case 4:
                ForceHint(1,1,1,2);
                break;
            case 5:
                // Levels 5, 9, 27 and 39 pre-charge the spirit indicator by 2; each of them later
                // waits for a spirit click.
                PrechargeSpirit(2);
                ForceHint(4,5,4,6);
                break;
            case 6:
                ForceHint(3,7,3,6);
                break;
            case 7:
                ForceHint(4,1,4,2);
                break;
            case 9:
                PrechargeSpirit(2);
                ForceHint(5,6,6,6);
                break;
            case 12:
                ForceHint(4,4,5,4);
                break;
            case 16:
                ForceHint(3,4,4,4);
                break;
            case 17:
                ForceHint(4,7,5,7);
                break;
            case 27:
                PrechargeSpirit(2);
                ForceHint(4,3,4,4);
                break;
            case 25:
                ForceHint(4,2,4,3);
                break;
            case 32:
                ForceHint(4,3,4,4);
                break;
            case 39:
                PrechargeSpirit(2);
                ForceHint(4,3,4,4);
                break;
            case 1001:
                break;
            case 1009:
                ForceHint(4,7,4,8);
                break;
            case 1017:
                ForceHint(2,0,2,1);
                break;
            case 1025:
                ForceHint(0,4,1,4);
                break;
                

        }
        
        // The hint is requested for every level index above zero, including levels with no case in
        // either switch.
        SpawnHintByLevelId();
    }
    
    void SpawnHintByLevelId()
    {
        // This local shadows the levelId field and reads the current level index again.
        int levelId = GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex;
        // A level index of 0 or less requests no hint.
        if (levelId > 0)
        {
            // The callback stores the spawned hint, and ToggleOkEvent and ToggleSkipEvent are
            // passed so that OK and skip come back in through ReceiveEvent.
            hintsSpawner.ReceiveEvent(new RequestShowHintEvent(levelId, currentStep, new Vector3(), false, 0,  (hint) => {  currentLevelHint = hint; },  uiCamera ,new Vector3(), ToggleOkEvent, ToggleSkipEvent)); 
        }
    }
    
    void MoveToNextStep()
    {
        // The old step's hint is hidden before the increment, so it is gone when the next step's
        // hint is requested.
        HideHint();

        currentStep += 1;
        
        SpawnHintByLevelId();
    }
    
    void ForceHint(int fromX, int fromY, int toX, int toY)
    {
        // Looks the grid up on every call and builds a swap from (fromX,fromY) to (toX,toY); level
        // 2's first call, for example, swaps (4,4) with (4,5).
        FindObjectOfType<CellsGrid>().ForceHintSwap(new Swap(new GridPosition(fromX, fromY), new GridPosition(toX, toY)));
    }
    void PrechargeSpirit(int charge)
    {
        // Looks the indicator up on every call, so a SpiritBonusIndicator must be in the scene.
        FindObjectOfType<SpiritBonusIndicator>().ForceCharge(charge);
    }
    
    void ForceSpawnEnemy(int x, int y)
    {
        FindObjectOfType<BossLevelGoal>().ForceSpawnElement(x, y);
    }
    
    void HideHint()
    {
        // Null until the spawner's callback has run, so hiding before the first hint arrives does
        // nothing.
        if (currentLevelHint != null)
            currentLevelHint.Hide();
    }

    /// <summary>
    /// OK and skip are private and are raised only through the two callbacks below, while
    /// OnlySpiritLeftEvent is public.
    /// </summary>
    private class OkClickEvent : EventSystem.IMultipurposeEvent{}
    private class SkipClickEvent : EventSystem.IMultipurposeEvent{}
    public class OnlySpiritLeftEvent : EventSystem.IMultipurposeEvent{}
    
    /// <summary>
    /// Feeds the hint's OK action into the same path that game events take.
    /// </summary>
    void ToggleOkEvent()
    {
        ReceiveEvent(new OkClickEvent());
    }
    void ToggleSkipEvent()
    {
        ReceiveEvent(new SkipClickEvent());
    }
    /// <summary>
    /// Unsuspend requests the hint for the current step again when a hint was shown at the
    /// suspend, not the hint that was hidden; a hidden spirit hint is not brought back.
    /// </summary>
    public override void Suspend()
    {
        // Only null is checked, so a hint that was already hidden still counts as shown.
        wasHintShownOnSuspend = currentLevelHint != null;
        if (currentLevelHint != null)
            currentLevelHint.Hide();
    }
    public override void Unsuspend()
    {
        if (wasHintShownOnSuspend)
            SpawnHintByLevelId();
    }
}
