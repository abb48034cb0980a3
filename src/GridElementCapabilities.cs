/*
 * Holds six NullableState capability flags for a grid element, with an optional override layer on
 * top. Each property reads the override's value when an override is set and its flag is not
 * Unspecified, and otherwise treats only a stored True as true, so Unspecified reads as false.
 * UpdateValues merges another instance field by field and keeps current values where the other is
 * Unspecified. Override and ClearOverride only swap the layer and never change the stored flags.
 */
using System;
using StateMachine;
using UnityEngine;

[Serializable]
public class GridElementCapabilities : IStateArgs
{
    /// <summary>
    /// The override is held by reference, so later changes to that object show through. As a
    /// private field without SerializeField, Unity does not serialize it.
    /// </summary>
    private GridElementCapabilities overrideData;
    [HideInInspector]
    public string name = "Grid Element Capabilities";

    [SerializeField]
    private NullableState canMatch = NullableState.Unspecified;

    [SerializeField]
    private NullableState canMove = NullableState.Unspecified;

    [SerializeField]
    private NullableState canSwap = NullableState.Unspecified;

    [SerializeField]
    private NullableState canDrop = NullableState.Unspecified;

    [SerializeField]
    private NullableState canActivate = NullableState.Unspecified;

    [SerializeField]
    private NullableState canShuffle = NullableState.Unspecified;


    public GridElementCapabilities()
    {
    }

    public bool CanMatch
    {
        get
        {
            // The override's property is read rather than its raw field, so an override that has
            // its own override is followed down the chain. Example: own canMatch True with
            // override False gives false, and override Unspecified gives true.
            if (overrideData != null && overrideData.canMatch != NullableState.Unspecified) {
                return overrideData.CanMatch;
            }
            return canMatch == NullableState.True;
        }
    }


    public bool CanMove
    {
        get
        {
            if (overrideData != null && overrideData.canMove != NullableState.Unspecified) {
                return overrideData.CanMove;
            }
            return canMove == NullableState.True;
        }
    }


    public bool CanSwap
    {
        get
        {
            if (overrideData != null && overrideData.canSwap != NullableState.Unspecified) {
                return overrideData.CanSwap;
            }
            return canSwap == NullableState.True;
        }
    }


    public bool CanDrop
    {
        get
        {
            if (overrideData != null && overrideData.canDrop != NullableState.Unspecified) {
                return overrideData.CanDrop;
            }
            return canDrop == NullableState.True;
        }
    }


    public bool CanActivate
    {
        get
        {
            if (overrideData != null && overrideData.canActivate != NullableState.Unspecified) {
                return overrideData.CanActivate;
            }
            return canActivate == NullableState.True;
        }
    }

    
    public bool CanShuffle
    {
        get
        {
            if (overrideData != null && overrideData.canShuffle != NullableState.Unspecified){
                return overrideData.CanShuffle;
            }
            return canShuffle == NullableState.True;
        }
    }

    /// <summary>
    /// Copies only the six stored flags, so the copy starts with no override even if the source has
    /// one.
    /// </summary>
    public GridElementCapabilities(GridElementCapabilities other) : this(
        other.canMatch, 
        other.canMove,
        other.canSwap,
        other.canDrop,
        other.canActivate,
        other.canShuffle
    ) {
    }

    public GridElementCapabilities(
        NullableState canMatch, 
        NullableState canMove, 
        NullableState canSwap, 
        NullableState canDrop, 
        NullableState canActivate,
        NullableState canShuffle
    ){
        this.canMatch = canMatch;
        this.canMove = canMove;
        this.canSwap = canSwap;
        this.canDrop = canDrop;
        this.canActivate = canActivate;
        this.canShuffle = canShuffle;
    }

    public void ClearOverride()
    {
        overrideData = null;
    }

    public void Override(GridElementCapabilities overrideData)
    {
        this.overrideData = overrideData;
    }

    /// <summary>
    /// Example: own canSwap True with other canSwap Unspecified keeps True, while other False sets
    /// False. The override layer is left as it is.
    /// </summary>
    public void UpdateValues(GridElementCapabilities other) {
        canMatch = other.canMatch == NullableState.Unspecified ? canMatch : other.canMatch;
        canMove = other.canMove == NullableState.Unspecified ? canMove : other.canMove;
        canSwap = other.canSwap == NullableState.Unspecified ? canSwap : other.canSwap;
        canDrop = other.canDrop == NullableState.Unspecified ? canDrop : other.canDrop;
        canActivate = other.canActivate == NullableState.Unspecified ? canActivate : other.canActivate;
        canShuffle = other.canShuffle == NullableState.Unspecified ? canShuffle : other.canShuffle;
    }
}
