/*
 * Base for level goal controllers. Subclasses parse goal settings in SetLevelGoalParameters and
 * may override SavedParameters to expose their state as strings. GetLevelGoalParameters joins that
 * state with commas and UpdateLevelGoalParameters splits it back, so the two round-trip through
 * one string. Init sets up the counters and creates the event sender, so it must run before any
 * subscription call. CompleteLevel reports success to subscribers. The art helpers look up goal
 * sprites from the pieces config or a per-level addressable prefab.
 */
using EventSystem;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

public abstract class LevelGoalsController : MonoBehaviour, IEventListener, IEventSender
{
    protected const char ParamSeparator = ',';

    [SerializeField]
    protected LeftGamePanelManager leftGamePanelManager;

    protected EventSender eventSender;
    protected bool isGoalCompleted;

    [SerializeField] protected int particleId;
    [SerializeField] protected PiecesConfig piecesConfig;
    protected const string goalObjectPathFormat = "Level_{0}/DraggableField.prefab";

    #region IO

    public abstract void SetLevelGoalParameters(string[] value);

    public ScoreCounterController ScoreCounterController => leftGamePanelManager.ScoreCounterController;

    public MoveCounterController MoveCounterController => leftGamePanelManager.MoveCounterController;
    public SpiritBonusIndicator SpiritBonusIndicator => leftGamePanelManager.SpiritBonusIndicator;

    /// <summary>
    /// The base getter returns no values, so GetLevelGoalParameters gives an empty string. The
    /// setter passes values to the subclass's SetLevelGoalParameters.
    /// </summary>
    protected virtual string[] SavedParameters
    {
        get => new string[] { };
        set => SetLevelGoalParameters(value);
    }

    public virtual string GetLevelGoalParameters()
    {
        // For example, saved values "3" and "5" become "3,5".
        return string.Join(ParamSeparator.ToString(), SavedParameters);
    }
    public virtual void UpdateLevelGoalParameters(string levelGoalParams)
    {
        // "3,5" becomes ["3","5"]. An empty string still yields one empty element, [""].
        SavedParameters = levelGoalParams.Split(ParamSeparator);
    }

    public virtual Transform GoalObjectTransform => transform;

    public virtual Transform GoalBarTransform => null;

    #endregion

    public virtual void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        // The move counter is optional and null-checked, but the score counter is not. With no
        // saved game, 0 is passed, which MoveCounterController.Init reads as start at the full
        // move count.
        MoveCounterController?.Init(levelDefinition.movesCount, savedGameData != null ? savedGameData.remainingMoveCount : 0, isLiteAdventureMode);
        ScoreCounterController.Init(levelDefinition, savedGameData != null ? savedGameData.currentScoreCount : 0);
        // eventSender is null until this runs, so subscribing earlier throws. Calling Init again
        // creates a new sender and drops the existing subscribers.
        eventSender = new EventSender();
        isGoalCompleted = false;
    }

    /// <summary>
    /// The base returns null, meaning no special piece is requested for the spawn.
    /// </summary>
    public virtual int? MaybeGetSpecialPieceIdEvent(bool initalSpawn, bool increaseCounter, GridPosition spawnPosition)
    {
        return null;
    }

    public virtual void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
    }

    public void SubscribeForEvents(IEventListener listener, Type[] eventTypes)
    {
        eventSender.SubscribeForEvents(listener, eventTypes);
    }

    public void UnsubscribeFromEvents(IEventListener listener)
    {
        eventSender.UnsubscribeFromEvents(listener);
    }

    public void ClearAllListeners()
    {
        eventSender.ClearAllListeners();
    }

    protected void CompleteLevel()
    {
        // True marks a goal win; MoveCounterController sends false when moves run out.
        var wasGoalAchieved = true;
        eventSender.SendEventToListeners(new LevelCompleteEvent(wasGoalAchieved));
    }

    /// <summary>
    /// Be sure that scores and countdowns reacted if level hard coded as completed
    /// </summary>
    public void OnLevelComplete()
    {
        ScoreCounterController.OnLevelComplete();
    }

    /// <summary>
    /// Be sure that scores and countdowns reacted if level hard coded as lost
    /// </summary>
    public void OnLevelLost()
    {
        ScoreCounterController.OnLevelLost();
    }

    #region Art
    protected Sprite GetLevelGoalPieceSprite(int pieceId)
    {
        // A missing prefab or a prefab without a Piece component both yield null here.
        var piecePrefab = piecesConfig.FindPiecePrefabById(pieceId)?.GetComponent<Piece>();
        if (piecePrefab == null)
        {
            return null;
        }
        // Returns null when the piece has no visual component.
        return piecePrefab.GetVisualComponent()?.VisualSprite;
    }    

    protected Sprite GetPieceTypeSprite(int pieceTypeId)
    {
        return piecesConfig.GetSpritePreviewForId(pieceTypeId);
    }
    protected SpriteRenderer GetLevelGoalSprite(int levelId)
    {
        // For example, level 7 gives "Level_7/DraggableField.prefab".
        string path = string.Format(goalObjectPathFormat, levelId);
        try
        {
            var handler = Addressables.LoadAssetAsync<GameObject>(path);
            // WaitForCompletion blocks until the asset has loaded.
            var gameObject = handler.WaitForCompletion();
            // Expects the sprite on the prefab's first child. Any exception, such as a failed load
            // or no child, is logged and returns null.
            var spriteChild = gameObject.transform.GetChild(0);
            return spriteChild.GetComponent<SpriteRenderer>();
        }
        catch 
        {
            Debug.LogError("Fail with GetLevelGoalSprite");
            return null;
        }
    }
    #endregion
}
