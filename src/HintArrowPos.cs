/*
 * Holds the world position and rotation one hint arrow is placed with.
 */
using UnityEngine;

public class HintArrowPos
{
    public Vector3 position;
    public Quaternion rotation;

    public HintArrowPos(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }
}
