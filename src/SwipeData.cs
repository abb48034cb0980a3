/*
 * Serializable swipe record holding start and end positions plus a direction.
 */
using System;
using UnityEngine;

[Serializable]
public struct SwipeData
{
    public Vector2 StartPosition;
    public Vector2 EndPosition;
    
    public SwipeDirection Direction;
}
