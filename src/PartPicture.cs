/*
 * Tracks one picture piece: a centre back cell, the grid position it should reach, and a selection
 * state. Setting the state recolours the centre cell's overlay sprite and toggles a shader effect
 * on its main sprite. The piece covers the 3×3 block around its centre's current position, which
 * ComparePos tests for overlap and IsGoalPos checks against the goal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PartPicture
{
    public enum State
    {
        Available,
        Selected,
        Disabled
    }

    /// <summary>
    /// Default overlay tints for each state, all half transparent.
    /// </summary>
    private Color availableColor = Color.white.SetAlpha(0.5f);
    private Color selectedColor = Color.yellow.SetAlpha(0.5f);
    private Color disabledColor = Color.black.SetAlpha(0.5f);
    
    public State state;

    public GridPosition goalPos;

    public BackCell centerBackCell;

    public PartPicture(BackCell centerBackCell, GridPosition goalPos)
    {
        state = State.Available;

        this.goalPos = goalPos;
        this.centerBackCell = centerBackCell;
    }

    public bool IsAvailable => state == State.Available;

    /// <summary>
    /// Recomputed on each read from the centre cell's current position: nine positions, listed
    /// column by column and not clipped to grid bounds. For example, centre (4,5) gives columns 3-5
    /// by rows 4-6.
    /// </summary>
    public GridPosition[] positions
    {
        get
        {
            var centerPosition = centerBackCell.Position;
            List<GridPosition> result = new List<GridPosition>();
                
            for (int i = centerPosition.Column - 1; i <= centerPosition.Column + 1; i++)
            {
                for (int j = centerPosition.Row - 1; j <= centerPosition.Row + 1; j++)
                {
                    result.Add(new GridPosition(i, j));
                }
            }

            return result.ToArray();
        }
    }

    private SpriteRenderer sprite => centerBackCell.Sprite;
    private SpriteRenderer overlaySprite => centerBackCell.OverlaySprite;

    public bool IsGoalPos => centerBackCell.Position == goalPos;

    /// <summary>
    /// True when any given position falls in the block; the block is rebuilt for each position
    /// checked.
    /// </summary>
    public bool ComparePos(GridPosition[] positions)
    {
        foreach (var position in positions)
        {
            if (this.positions.Contains(position))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// default(Color) equals Color.clear, so omitted arguments keep the current tint, and a fully
    /// clear tint cannot be set this way. The current state is reapplied so the change shows at
    /// once.
    /// </summary>
    public void ChangeStateOverlayColors(Color availableColor = default, Color selectedColor = default, Color disabledColor = default)
    {
        if (availableColor != Color.clear)
        {
            this.availableColor = availableColor;
        }

        if (selectedColor != Color.clear)
        {
            this.selectedColor = selectedColor;
        }

        if (disabledColor != Color.clear)
        {
            this.disabledColor = disabledColor;
        }

        SetState(state);
    }
    
    /// <summary>
    /// Selected leaves _EffectAmount as it was.
    /// </summary>
    public void SetState(State state)
    {
        this.state = state;

        switch (state)
        {
            case State.Available:
                sprite.material.SetFloat("_EffectAmount", 1);
                overlaySprite.color = availableColor;
                break;
            case State.Selected:
                overlaySprite.color = selectedColor;
                break;
            case State.Disabled:
                sprite.material.SetFloat("_EffectAmount", 0);
                overlaySprite.color = disabledColor;
                break;
        }
    }
}
