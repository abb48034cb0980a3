/*
 * Named match shape: point offsets from the origin, default bonus offset and bonus id.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchPattern
{
    public string name;
    public GridPosition[] points;
    public GridPosition defaultBonusPosition;
    public int bonusId = -1;
}
