/*
 * Serializable record of one player input. type says which kind it is, and each constructor fills
 * only the matching payload, leaving the other fields at their defaults.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class PlayerActionData
{
    public PlayerActionDataType type;
    public ClickData clickData;
    public SwipeData swipeData;
    public BaseEventData baseEventData;
    
    /// <summary>
    /// A spirit tap keeps only its eventData.
    /// </summary>
    public PlayerActionData(ClickSpiritData obj)
    {
        type = PlayerActionDataType.ClickSpirit;
        baseEventData = obj.eventData;
    }
    
    public PlayerActionData(ClickData obj, bool isDoubleClick = false)
    {
        type = isDoubleClick ? PlayerActionDataType.DoubleClick : PlayerActionDataType.Click;
        clickData = obj;
    }

    public PlayerActionData(SwipeData obj)
    {
        type = PlayerActionDataType.Swipe;
        swipeData = obj;
    }
}
