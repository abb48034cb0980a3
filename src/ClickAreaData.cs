/*
 * Serializable record of one click area's anchored position, size and hint arrow direction.
 */
using UnityEngine;

[System.Serializable]
public class ClickAreaData
{
    public Vector2 anchoredPosition;
    public Vector2 size;
    public HintController.ArrowDirection hintDirection;
}
