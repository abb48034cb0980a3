/*
 * Chooses and drives the score display for a level. Init hides both indicators, picks the puzzle
 * or default one from the player's mode, and activates it with the starting score. ReceiveEvent
 * scores destroyed elements and relays each amount to this controller's own subscribers. Level
 * completion stops scoring and records the score, and a loss records it only in infinity mode.
 */
using System;
using EventSystem;
using TMPro;
using UnityEngine;

public class ScoreCounterController : MonoBehaviour, IEventListener, IEventSender
{
    [SerializeField] private GameplayScoreConfig gameplayScoreConfig;
    private bool isLevelCompleted = false;

    [SerializeField] private ScoreCounterIndicator defaultScoreIndicator;
    [SerializeField] private ScoreCounterIndicator puzzleScoreIndicator;
    
    private ScoreCounterIndicator scoreCounterIndicator;

    /// <summary>
    /// Init must run first; until then the indicator is null and this throws.
    /// </summary>
    public int ScoreCount { get { return scoreCounterIndicator.ScoreCount; } }

    public void Init(LevelLoader.LevelDefinition levelDefinition, int currentScoreCount)
    {
        DisableAllindicators();
        UpdateScoreCounterType();
        scoreCounterIndicator.Activate(levelDefinition, currentScoreCount);
    }

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        // Once the level is complete, further destroy events add nothing.
        if (isLevelCompleted)
        {
            return;
        }
        if (multipurposeEvent is GridElementDestroyedEvent destroyedEvent)
        {
            int score = gameplayScoreConfig.GetScoreByPieceType(destroyedEvent.PieceType);
            // Subscribers get the points before the indicator adds them.
            eventSender.SendEventToListeners(new CollectScoreEvent(score));
            scoreCounterIndicator.UpdateScoreCount(score);
        }
    }
    
    private void DisableAllindicators()
    {
        defaultScoreIndicator.gameObject.SetActive(false);
        puzzleScoreIndicator.gameObject.SetActive(false);
    }

    private void UpdateScoreCounterType()
    {
        if (GlobalPlayerDataProvider.getInstance().globalUserData.isPuzzleMode)
        {
            scoreCounterIndicator = puzzleScoreIndicator;
        }
        else
        {
            scoreCounterIndicator = defaultScoreIndicator;
        }
    }

    public void OnLevelComplete()
    {
        isLevelCompleted = true;
        // Stores the final total in the player's data.
        GlobalPlayerDataProvider.getInstance().globalUserData.SetLevelStatisticData(scoreCounterIndicator.ScoreCount);
    }

    public void OnLevelLost()
    {
        UserData userData = GlobalPlayerDataProvider.getInstance().globalUserData;
        if (userData.gameType == UserData.GameType.InfinityMode)
        {
            userData.SetLevelStatisticData(scoreCounterIndicator.ScoreCount);
        }
    }

    private EventSender eventSender = new EventSender();

    public void AddScore(int score)
    {
        // Unlike ReceiveEvent, this adds score even after completion and sends no
        // CollectScoreEvent.
        scoreCounterIndicator.UpdateScoreCount(score);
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
}

/// <summary>
/// Carries the points for one destroyed element to the controller's subscribers.
/// </summary>
public class CollectScoreEvent : IMultipurposeEvent
{
    public int score;

    public CollectScoreEvent(int score)
    {
        this.score = score;
    }
}
