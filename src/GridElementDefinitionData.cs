/*
 * Carries a grid element's identifying numbers and kind flags, with an optional override instance
 * layered on top. The integer properties fall back to the stored value when the override's field
 * is negative. The boolean properties take the override's value outright whenever an override is
 * set. The copy constructor and UpdateValues read through the properties, so they pick up any
 * override active on the source.
 */
using UnityEngine;
using System;

[Serializable]
public class GridElementDefinitionData
{
    [SerializeField]
    private int defintionId;

    [SerializeField]
    private int matchColor;

    [SerializeField]
    private int instanceId;

    [SerializeField]
    private bool isColored;

    [SerializeField]
    private bool isBonus;

    [SerializeField]
    private bool isObstacle;

    private GridElementDefinitionData overrideData;

    public int DefintionId
    {
        get
        {
            // A negative id in the override means not overridden, while zero and above replace the
            // stored value. Example: stored 5 with override -1 gives 5, and override 0 gives 0.
            if (overrideData != null && overrideData.defintionId >= 0){
                return overrideData.defintionId;
            } 
            return defintionId;
        }
    }

    public int MatchColor
    {
        get
        {
            if (overrideData != null && overrideData.matchColor >= 0){
                return overrideData.matchColor;
            } 
            return matchColor;
        }
    }
    

    public int InstanceId
    {
        get
        {
            if (overrideData != null && overrideData.instanceId >= 0)
            {
                return overrideData.instanceId;
            }
            return instanceId;
        }
        set
        {
            instanceId = value;
        }
    }


    public bool IsColored
    {
        get
        {
            // Booleans have no unspecified value, so any set override decides them, even when its
            // value is false.
            if (overrideData != null) {
                return overrideData.IsColored;
            }
            return isColored;
        }
    }


    public bool IsBonus
    {
        get
        {
            if (overrideData != null)
            {
                return overrideData.IsBonus;
            }
            return isBonus;
        }
    }


    public bool IsObstacle
    {
        get
        {
            if (overrideData != null)
            {
                return overrideData.IsObstacle;
            }
            return isObstacle;
        }
    }


    public GridElementDefinitionData(int defintionId, int matchColor, int instanceId, bool isColored = false, bool isBonus = false, bool isObstacle = false)
    {
        this.defintionId = defintionId;
        this.matchColor = matchColor;
        this.instanceId = instanceId;
        this.isColored = isColored;
        this.isBonus = isBonus;
        this.isObstacle = isObstacle;
    }

    /// <summary>
    /// Reading the properties bakes the source's effective values into the copy, override included.
    /// The new instance itself starts with no override.
    /// </summary>
    public GridElementDefinitionData(GridElementDefinitionData other) : this(
        other.DefintionId,
        other.MatchColor,
        other.InstanceId,
        other.IsColored,
        other.IsBonus,
        other.IsObstacle
    ){ 
    }

    public void ClearOverride()
    {
        overrideData = null;
    }

    public void Override(GridElementDefinitionData overrideData)
    {
        this.overrideData = overrideData;
    }

    public void UpdateValues(GridElementDefinitionData other) {
        // A negative id or color in the other instance keeps this instance's current effective
        // value, which may come from its own override. The three flags are copied unconditionally,
        // and instanceId is not changed here.
        defintionId = other.DefintionId >= 0 ? other.DefintionId : DefintionId;
        matchColor = other.MatchColor >= 0 ? other.MatchColor : MatchColor;
        isColored = other.IsColored;
        isBonus = other.IsBonus;
        isObstacle = other.IsObstacle;
    }
}
