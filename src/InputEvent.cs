/*
 * Describes one input action as its type and the world positions it covered; a swipe must carry at
 * least a start and an end point.
 */
using System;

using EventSystem;
using UnityEngine;


public class InputEvent : IMultipurposeEvent
{
    private InputType inputType;
    private Vector3[] worldPositions;

    public InputType InputType { get => inputType; set => inputType = value; }
    public Vector3[] WorldPositions { get => worldPositions; set => worldPositions = value; }

    public InputEvent(InputType inputType, Vector3[] worldPositions)
    {
        // Throws before any field is set, so no half-built swipe is created.
        if(inputType == InputType.Swipe && worldPositions.Length < 2)
        {
            throw new Exception("Insufficient points for a swipe input event");
        }

        this.inputType = inputType;
        this.worldPositions = worldPositions;
    }
}
