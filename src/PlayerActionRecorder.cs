/*
 * Records player input into the bug report. Awake attaches handlers for spirit taps, clicks,
 * double clicks and swipes to static events. Each handler builds a PlayerActionData and appends it
 * to the ReportData of the assigned BugReportController. Click and swipe positions are first
 * converted from screen pixels to viewport coordinates, while spirit taps keep their event data as
 * it is.
 */
using UnityEngine;

public class PlayerActionRecorder : MonoBehaviour
{
    [SerializeField] private BugReportController bugReportController;

    /// <summary>
    /// The static events are left again when the recorder is destroyed, so a destroyed recorder is
    /// no longer referenced.
    /// </summary>
    void Awake()
    {
        SpiritBonusIndicator.OnAvailableTap += SpiritBonusIndicator_OnAvailableTap;
        ClickDetector.OnClick += ClickDetector_OnClick;
        ClickDetector.OnDoubleClick += ClickDetector_OnDoubleClick;
        SwipeDetector.OnSwipe += SwipeDetector_OnSwipe;
    }

    void OnDestroy()
    {
        SpiritBonusIndicator.OnAvailableTap -= SpiritBonusIndicator_OnAvailableTap;
        ClickDetector.OnClick -= ClickDetector_OnClick;
        ClickDetector.OnDoubleClick -= ClickDetector_OnDoubleClick;
        SwipeDetector.OnSwipe -= SwipeDetector_OnSwipe;
    }

    void SpiritBonusIndicator_OnAvailableTap(ClickSpiritData obj)
    {
        var playerActionData = new PlayerActionData(obj);
        bugReportController.ReportData.AddPlayerActionData(playerActionData);
    }

    void SwipeDetector_OnSwipe(SwipeData obj)
    {
        var playerActionData = new PlayerActionData(SwipeDataToViewport(obj));
        bugReportController.ReportData.AddPlayerActionData(playerActionData);
    }

    void ClickDetector_OnDoubleClick(ClickData obj)
    {
        var playerActionData = new PlayerActionData(ClickDataToViewport(obj), true);
        bugReportController.ReportData.AddPlayerActionData(playerActionData);
    }

    void ClickDetector_OnClick(ClickData obj)
    {
        var playerActionData = new PlayerActionData(ClickDataToViewport(obj), false);
        bugReportController.ReportData.AddPlayerActionData(playerActionData);
    }

    ClickData ClickDataToViewport(ClickData obj)
    {
        // A new ClickData is built, so the detector's object is left unchanged. The start position
        // and time go into the constructor; the end position, the end time and the over-UI flag go
        // through End.
        var viewportObj = new ClickData(ScreenToViewport(obj.StartPosition), obj.StartTime);
        viewportObj.End(ScreenToViewport(obj.EndPosition), obj.EndTime, obj.IsOverUi);

        return viewportObj;
    }

    SwipeData SwipeDataToViewport(SwipeData obj)
    {
        // Only start, end and direction are copied, and the direction is kept as given.
        return new SwipeData()
        {
            StartPosition = ScreenToViewport(obj.StartPosition),
            EndPosition = ScreenToViewport(obj.EndPosition),
            Direction = obj.Direction
        };
    }

    Vector3 ScreenToViewport(Vector3 position)
    {
        // Uses Camera.main. Viewport coordinates run from 0 to 1 across the camera, so a click at
        // (960, 540) on a full-screen 1920×1080 camera is stored as (0.5, 0.5).
        return Camera.main.ScreenToViewportPoint(position);
    }
}
