/*
 * Tracks destroyed pieces whose type is in a configured list toward a capped target, and raises a
 * win event once the target is reached. Progress is shown on both a progress bar and a framed goal
 * image. Init copies the accepted types and the target from the level definition, sets up both
 * images at zero progress, and only then applies any saved count. For each matching destroy event
 * the bar updates at once. The frame updates only when the callback of the requested fly-to-goal
 * particle runs. The count is saved as one decimal string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectPiecesLevelGoal : LevelGoalsController
{
    public List<int> pieceTypes;

    int collectedCount = 0;
    public int requiredCount;
    public LevelProgressController progressController;

    public GrayscaleLevelGoalImage levelGoalFrame;
    public override Transform GoalBarTransform => progressController.transform;
    
    protected override string[] SavedParameters {
        get { return new string[] {string.Format("{0}", collectedCount)}; }
        set { SetLevelGoalParameters(value); }
    }
    /// <summary>
    /// Unlike the other goal types, restoring a count here also redraws both displays, so a
    /// reloaded level shows its saved progress at once.
    /// </summary>
    public override void SetLevelGoalParameters(string[] value)
    {
        collectedCount = Int32.Parse(value[0]);
        progressController.SetGoalProgress(collectedCount, requiredCount);
        levelGoalFrame.SetGoalProgress(collectedCount, requiredCount);
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        var uiCanvas = GetComponent<Canvas>();
            if (uiCanvas != null)
                uiCanvas.worldCamera = Camera.main;
        
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);
        
        // Only the first goal parameter's value list is used as the set of accepted piece types.
        pieceTypes = new List<int>(levelDefinition.levelGoalParameters[0].values);

        requiredCount = levelDefinition.levelGoalCounts[0];

        // InitGoalImage resets the count to zero, so it must run before the saved parameters are
        // applied; in the other order a restored count would be wiped.
        InitGoalImage();
        
        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }
    }
    
    private void InitGoalImage()
    {
        SpriteRenderer levelGoalSprite = GetLevelGoalSprite(GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex);
        if (levelGoalSprite != null)
        {
            levelGoalFrame.SetImage(levelGoalSprite.sprite, levelGoalSprite.transform);
        }
        
        
        // The bar icon shows only the first accepted type; an empty type list would throw here.
        Sprite pieceTypeSprite = GetPieceTypeSprite(pieceTypes[0]);
        progressController.SetTypeIcon(pieceTypeSprite);

        collectedCount = 0;
        progressController.SetGoalProgress(collectedCount, requiredCount);
        levelGoalFrame.SetGoalProgress(collectedCount, requiredCount);
    }

    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        // Destroyed pieces of any other type are ignored entirely, with no particle and no
        // progress change.
        if (multipurposeEvent is GridElementDestroyedEvent && pieceTypes.Contains((multipurposeEvent as GridElementDestroyedEvent).PieceType))
        {
            ++collectedCount;
            if (collectedCount > requiredCount)
            {
                collectedCount = requiredCount;
            }
            GridPosition startGridPosition = (multipurposeEvent as GridElementDestroyedEvent).GridPosition;

            var pieceType = (multipurposeEvent as GridElementDestroyedEvent).PieceType;
            Color particleColor = piecesConfig.GetRgbColorForId(pieceType);
            
            // The particle flies from the destroyed cell to the goal object; its callback reads
            // collectedCount when it runs, so it shows the latest count rather than the count at
            // the time of this event.
            eventSender.SendEventToListeners(new RequestSpawnParticleEvent(
                startGridPosition,
                GoalObjectTransform.position,
            particleId,
                () =>
                {
                levelGoalFrame.SetGoalProgress(collectedCount, requiredCount);
                },
                0.25f,
                particleColor));

            progressController.SetGoalProgress(collectedCount, requiredCount);

            // Completion is checked against the capped count and sent only once through
            // isGoalCompleted.
            if (!isGoalCompleted && collectedCount >= requiredCount)
            {
                isGoalCompleted = true;
                eventSender.SendEventToListeners(new LevelCompleteEvent(true));
            }
        }
    }


}
