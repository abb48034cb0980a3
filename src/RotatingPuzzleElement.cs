/*
 * Rotates its transform about Z as the animated position of an AnimatedPuzzleElement. Position
 * keeps the unwrapped angle but applies it wrapped into 0..fullRange. TargetPosition moves the
 * requested angle by whole turns so it lies on the moveBackwards side of the current angle.
 * Example: angle 300, fullRange 360, forward target 30 becomes 390.
 */
using UnityEngine;

public class RotatingPuzzleElement : AnimatedPuzzleElement
{
    float angle;
    float targetAngle;

    protected override float Position
    {
        get { return angle; }
        set
        {
            angle = value;
            float localAngle = angle;
            // Wrapping only affects the applied rotation; the stored angle may exceed the range
            // until movement completes.
            for (;localAngle> fullRange; localAngle-=fullRange){}
            while (localAngle < 0) localAngle += fullRange;
            transform.localEulerAngles = new Vector3(0.0f, 0.0f, localAngle);
        }
    }

    protected override float TargetPosition
    {
        get { return targetAngle;}
        set
        {
            float localAngle = value;
            if (moveBackwards)
            {
                while (localAngle > angle)
                {
                    localAngle -= fullRange;
                }
            }
            else
            {
                while (localAngle < angle)
                {
                    localAngle += fullRange;
                }
            }
            
            targetAngle = localAngle;
        }
    }

    protected override void OnMovementComplete()
    {
        base.OnMovementComplete();
        // After the move the stored angle is wrapped back into range and the target synced to it,
        // so the next TargetPosition starts from a small value.
        while (angle>fullRange)
        {
            angle -= fullRange;
        }

        while (angle < 0)
        {
            angle += fullRange;
        }

        targetAngle = angle;
    }
}
