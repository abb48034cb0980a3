/*
 * Holds four NullableState status flags for a grid element, with an optional override layer,
 * following the same pattern as GridElementCapabilities. Each property returns the override's
 * value when an override is set and its flag is specified. Otherwise a property reads true only
 * for a stored True. UpdateValues merges another status field by field and skips Unspecified
 * fields.
 */
using System;
using StateMachine;
using UnityEngine;

[Serializable]
public class GridElementStatus : IStateArgs
{
    /// <summary>
    /// Held by reference, and as a private field without SerializeField, Unity does not serialize
    /// it, so it exists only at runtime.
    /// </summary>
    private GridElementStatus overrideData;

    [HideInInspector]
    public string name = "Grid Element Status";

    [SerializeField]
    private NullableState isSwapping = NullableState.Unspecified;

    [SerializeField]
    private NullableState isDropping = NullableState.Unspecified;

    [SerializeField]
    private NullableState isDestroying = NullableState.Unspecified;

    [SerializeField]
    private NullableState isMatching = NullableState.Unspecified;

    public GridElementStatus()
    {
    }

    public bool IsSwapping
    {
        get
        {
            if (overrideData != null && overrideData.isSwapping != NullableState.Unspecified)
                return overrideData.IsSwapping;
            return isSwapping == NullableState.True;
        }
    }

    public bool IsDropping
    {
        get
        {
            // Example: stored isDropping True with override False reads false, and with override
            // Unspecified it reads true. A stored Unspecified with no override reads false.
            if (overrideData != null && overrideData.isDropping != NullableState.Unspecified)
                return overrideData.IsDropping;
            return isDropping == NullableState.True;
        }
    }


    public bool IsDestroying
    {
        get
        {
            if (overrideData != null && overrideData.isDestroying != NullableState.Unspecified)
                return overrideData.IsDestroying;
            return isDestroying == NullableState.True;
        }
    }

    public bool IsMatching
    {
        get
        {
            if (overrideData != null && overrideData.isMatching != NullableState.Unspecified)
                return overrideData.IsMatching;
            return isMatching == NullableState.True;
        }
    }

    public GridElementStatus(
        NullableState isSwapping,
        NullableState isDropping,
        NullableState isDestroying,
        NullableState isMatching
    ){
        this.isSwapping = isSwapping;
        this.isDropping = isDropping;
        this.isDestroying = isDestroying;
        this.isMatching = isMatching;
    }

    /// <summary>
    /// Copies the stored flags rather than the effective values, so the source's override is
    /// neither followed nor kept.
    /// </summary>
    public GridElementStatus(GridElementStatus other) : this(
        other.isSwapping, 
        other.isDropping, 
        other.isDestroying, 
        other.isMatching
    ) { 
    }

    public void ClearOverride()
    {
        overrideData = null;
    }

    public void Override(GridElementStatus overrideData)
    {
        this.overrideData = overrideData;
    }

    public void UpdateValues(GridElementStatus other) {
        // Example: stored isSwapping True with incoming Unspecified keeps True, while incoming
        // False replaces it. The override layer is untouched.
        isSwapping = other.isSwapping == NullableState.Unspecified ? isSwapping : other.isSwapping;
        isDropping = other.isDropping == NullableState.Unspecified ? isDropping : other.isDropping;
        isDestroying = other.isDestroying == NullableState.Unspecified ? isDestroying : other.isDestroying;
        isMatching = other.isMatching == NullableState.Unspecified ? isMatching : other.isMatching;
    }
}
