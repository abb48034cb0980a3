/*
 * Shows an idle-move hint. After each grid state update that has an available move, a timer calls
 * FakeSwapPieces on that move once timerTime seconds pass without input. It repeats until
 * something stops it. Selection, move and ClickSpiritData events only restart the count, while
 * element destruction and level completion stop it.
 */
using System.Collections;
using EventSystem;
using UnityEngine;
using UnityEngine.Events;

public class HintSwapController : MonoBehaviour, IEventListener
{
    [SerializeField] private float timerTime = 2;
    private bool isTimerStarted;
    private float currentTimerTime;
    
    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is GridStateUpdateEvent)
        {
            if (isTimerStarted)
            {
                StopAllCoroutines();
                isTimerStarted = false;
            }

            var receivedEvent = multipurposeEvent as GridStateUpdateEvent;
            var cellsGrid = receivedEvent.cellsGrid;
            var availableSwap = receivedEvent.availableMove;

            if (availableSwap != null)
            {
                // The lambda captures this grid and move, so the repeating hint keeps using them
                // until the next update stops it.
                StartTimer(() => { cellsGrid.FakeSwapPieces(availableSwap); });
            }
        }

        if (multipurposeEvent is CellSelectEvent || multipurposeEvent is MoveMadeEvent ||
            multipurposeEvent is ClickSpiritData)
        {
            ResetTimer();
        }

        if (multipurposeEvent is GridElementDestroyedEvent && isTimerStarted)
        {
            StopAllCoroutines();
            isTimerStarted = false;
        }

        if (multipurposeEvent is LevelCompleteEvent && isTimerStarted)
        {
            StopAllCoroutines();
            isTimerStarted = false;
        }
    }
    
    private void StartTimer(UnityAction callback)
    {
        isTimerStarted = true;
        StartCoroutine(Timer(timerTime, callback));
    }
    
    private void ResetTimer()
    {
        currentTimerTime = 0;
    }

    private IEnumerator Timer(float time, UnityAction callback)
    {
        // This is a field, not a local, so ResetTimer can rewind a running count. With timerTime 2
        // at 60 fps, it fires after about 120 quiet frames.
        currentTimerTime = 0;
        
        while (currentTimerTime < time)
        {
            yield return new WaitForEndOfFrame();
            currentTimerTime += Time.deltaTime;
        }
        callback?.Invoke();
        // Restarting on the same component keeps StopAllCoroutines able to end the cycle.
        StartCoroutine(Timer(timerTime, callback));
    }
}
