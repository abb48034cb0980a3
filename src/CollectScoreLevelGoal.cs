/*
 * Accumulates points toward a capped target and raises a win event once the target is reached.
 * Each destroyed grid element adds a score looked up by its piece type in a score config. Init
 * reads the target, sets the goal frame image, zeroes the count and applies any saved count. Only
 * after that does Init draw the progress bar and frame. As with piece goals, the bar updates per
 * event and the frame updates from the particle callback. The count is saved as one decimal
 * string.
 */
using System;
using UnityEngine;

public class CollectScoreLevelGoal : LevelGoalsController
{

    int collectedCount = 0;
    public int requiredCount;
    public LevelProgressController progressController;
    public GrayscaleLevelGoalImage levelGoalFrame;
    [SerializeField] private GameplayScoreConfig gameplayScoreConfig;

    public override Transform GoalBarTransform => progressController.transform;
    
    protected override string[] SavedParameters {
        get { return new string[] {string.Format("{0}", collectedCount)}; }
        set { SetLevelGoalParameters(value); }
    }
    /// <summary>
    /// Only the field is set here, which is why Init redraws the displays after restoring.
    /// </summary>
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
        // The goal image is picked with globalUserData.levelIndex.
        var levelGoalSprite = GetLevelGoalSprite(GlobalPlayerDataProvider.getInstance().globalUserData.levelIndex);
        if (levelGoalSprite != null)
        {
            levelGoalFrame.SetImage(levelGoalSprite.sprite,levelGoalSprite.transform);
        }

        collectedCount = 0;

        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }
        
        // Drawing happens after the saved count is applied so that the displays start from the
        // restored value.
        progressController.SetGoalProgress(collectedCount, requiredCount);
        levelGoalFrame.SetGoalProgress(collectedCount, requiredCount);
    }


    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        var gridElementDestroyedEvent = multipurposeEvent as GridElementDestroyedEvent;
        
        if (gridElementDestroyedEvent != null)
        {
            // Each piece type is worth its configured score, not one; e.g. count 90, target 100, a
            // piece worth 20 gives 110, clamped to 100 below.
            collectedCount = collectedCount + gameplayScoreConfig.GetScoreByPieceType(gridElementDestroyedEvent.PieceType);
            if (collectedCount > requiredCount)
            {
                collectedCount = requiredCount;
            }

            var startGridPosition = gridElementDestroyedEvent.GridPosition;
            var pieceType = gridElementDestroyedEvent.PieceType;
            Color particleColor = piecesConfig.GetRgbColorForId(pieceType);
            
            // The frame update is deferred to the particle's arrival callback, while the bar below
            // updates immediately.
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

            // Only the first time the capped score reaches the target sends LevelCompleteEvent.
            if (!isGoalCompleted && collectedCount >= requiredCount)
            {
                isGoalCompleted = true;
                eventSender.SendEventToListeners(new LevelCompleteEvent(true));
            }
        }

    }
}
