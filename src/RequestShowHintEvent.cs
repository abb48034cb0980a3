/*
 * A request for HintsSpawner to show a hint. It carries the placement, timing, callbacks and
 * camera for HintController.Init, and turns target points into arrow placements.
 */
using System;
using System.Collections.Generic;
using EventSystem;
using UnityEngine;

public class RequestShowHintEvent : IMultipurposeEvent
{
    public int levelId;
    public int step;
    public Vector3 worldPos;
    public bool autoDestroy;
    public float destroyTimeSec;
    public Action<HintController> callback;
    public Vector3 hintFrameWorldPos;
    public HintArrowPos[] arrowPositions;
    public Action onOkClicked;
    public Action onSkipClicked;
    public Camera camera;
    private float arrowPosDistance = 1.0f;
    
    public RequestShowHintEvent(int id, int step, Vector3 worldPos, bool autoDestroy, float destroyTimeSec, 
        Action<HintController> callback, Camera camera, Vector3 hintFrameWorldPos = default ,
        Action onOkClicked = null,
        Action onSkipClicked = null, params Vector3[] targetArrowPositions)
    {
        levelId = id;
        this.step = step;
        this.worldPos = worldPos;
        this.autoDestroy = autoDestroy;
        this.destroyTimeSec = destroyTimeSec;
        this.callback = callback;
        // Must be set before GetArrowPositions, which measures from it.
        this.hintFrameWorldPos = hintFrameWorldPos;
        this.arrowPositions = GetArrowPositions(targetArrowPositions);
        this.camera = camera;
        this.onOkClicked = onOkClicked;
        this.onSkipClicked = onSkipClicked;
    }

    private HintArrowPos[] GetArrowPositions(Vector3[] targetArrowPositions)
    {
        var hintArrowPositions = new List<HintArrowPos>();
        
        foreach (var targetArrowPos in targetArrowPositions)
        {
            // dir runs from the target to the frame. For example, a frame at the origin and a
            // target at (2, 2) give dir (-2, -2), and Atan2 yields -135 degrees. Under an
            // unrotated parent, HintController reads that as 225 and mirrors the arrow.
            var dir = hintFrameWorldPos - targetArrowPos;
            var rot = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // With arrowPosDistance 1, the arrow sits on the target itself, since Lerp clamps t to
            // 0..1.
            var pos = Vector3.Lerp(hintFrameWorldPos, targetArrowPos, arrowPosDistance);
            var rotation = Quaternion.Euler(0, 0, rot);
            hintArrowPositions.Add(new HintArrowPos(pos, rotation));
        }

        return hintArrowPositions.ToArray();
    }
}
