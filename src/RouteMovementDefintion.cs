/*
 * Serializable set of motion parameters for one route movement type: initial speed, acceleration,
 * maximum speed and a fixed time.
 */
using UnityEngine;


[System.Serializable]
public class RouteMovementDefintion
{
    public enum RouteMovementType
    {
        Swap,
        Drop,
        Combine,
        Raise,
        Default,
        Hint,
        BlockerSticker,
        Fireball
    }

    public RouteMovementType type;
    public float initialSpeed;
    public float acceleration;
    public float maxSpeed;
    public float fixedTime;
}
