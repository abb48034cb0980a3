/*
 * Counts down moves. Each MoveMadeEvent takes one move. When none remain, it sends subscribers a
 * LevelCompleteEvent marked as not achieved. In endless mode, events are ignored and an alternate
 * sprite replaces the number. The sender is created in Awake, so subscriptions can happen before
 * Init.
 */
using EventSystem;
using System;
using TMPro;
using UnityEngine;

public class MoveCounterController : MonoBehaviour, IEventListener, IEventSender
{
    public int maxMovesCount;
    private int currentMovesCount;
    public int CurrentMovesCount
    {
        get => currentMovesCount;
    }

    public TextMeshPro movesCountText;
    public SpriteRenderer endlessMovesText;
    EventSender eventSender;

    bool endlessMoves;

    private void Awake()
    {
        eventSender = new EventSender();
    }

    public void Init(int maxMovesCount, int remainingMoveCount, bool endlessMoves)
    {
        this.maxMovesCount = maxMovesCount;
        this.endlessMoves = endlessMoves;
        // A remaining count of 0 means no saved count. With max 20, saved 0 starts at 20 and saved
        // 7 starts at 7.
        currentMovesCount = remainingMoveCount == 0 ? maxMovesCount : remainingMoveCount;
        movesCountText.enabled = !endlessMoves;
        endlessMovesText.enabled = endlessMoves;
        UpdateMovesCountIndicator();
    }

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (endlessMoves)
        {
            return;
        }
        // Other event types are ignored, and the greater-than-0 check stops the count from going
        // negative.
        if (multipurposeEvent is MoveMadeEvent moveEvent && currentMovesCount > 0)
        {
            currentMovesCount--;
            UpdateMovesCountIndicator();
            // Reached only on the move that brings the count to 0, so the event is sent once per
            // Init.
            if (currentMovesCount <= 0)
            {
                LevelComplete();
            }
        }
    }

    private void UpdateMovesCountIndicator()
    {
        movesCountText.text = currentMovesCount.ToString();
    }

    private void LevelComplete()
    {
        // False marks running out of moves, as opposed to a goal win.
        var wasGoalAchieved = false;
        eventSender.SendEventToListeners(new LevelCompleteEvent(wasGoalAchieved));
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
