/*
 * Counts every destroyed grid element toward a single target and raises a win event once the
 * target is reached. Init reads the target from the level definition and zeroes the count. If
 * saved data exists, Init hands its goal parameters to the base class's UpdateLevelGoalParameters,
 * then starts the text counter from the resulting count. ReceiveEvent then counts each
 * GridElementDestroyedEvent. The count is saved as one decimal string.
 */
using System;
using UnityEngine;

public class CollectAnyPiecesLevelGoal : LevelGoalsController
{

    int collectedCount = 0;
    int requiredCount;

    [SerializeField]
    private TextGoalCounterController textGoalController;
    
    protected override string[] SavedParameters {
        get { return new string[] {string.Format("{0}", collectedCount)}; }
        set { SetLevelGoalParameters(value); }
    }

    public override void SetLevelGoalParameters(string[] value)
    {
        collectedCount = Int32.Parse(value[0]);
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        var uiCanvas = GetComponent<Canvas>();
            if (uiCanvas != null)
                uiCanvas.worldCamera = Camera.main;
        
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);
        
        requiredCount = levelDefinition.levelGoalCounts[0];
        collectedCount = 0;
        
        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }

        textGoalController.Init(collectedCount,requiredCount,null);
    }

    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is GridElementDestroyedEvent)
        {
            ++collectedCount;
            // Past the target the count is clamped and the text counter is not asked to refresh
            // again.
            if (collectedCount > requiredCount)
            {
                collectedCount = requiredCount;
            }
            else
            {
                textGoalController.UpdateCurrentCount();
            }

            // isGoalCompleted makes the LevelCompleteEvent go out only once, even though destroy
            // events keep arriving after the target.
            if (!isGoalCompleted && collectedCount >= requiredCount)
            {
                isGoalCompleted = true;
                eventSender.SendEventToListeners(new LevelCompleteEvent(true));
            }
        }
    }   
}
