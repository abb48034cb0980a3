/*
 * Scrolls a mesh material's main texture horizontally as the animated position of an
 * AnimatedPuzzleElement. Position stores the unwrapped offset and applies it wrapped into
 * 0..fullRange. TargetPosition moves the requested offset by whole ranges to the moveBackwards
 * side of the current one. OnMovementComplete wraps the stored offset and syncs the target.
 */
using UnityEngine;

public class WrappingPuzzleElement : AnimatedPuzzleElement
{
    float offset;
    float targetOffset;

    public MeshRenderer meshRenderer;

    void Start()
    {
        // Sorting layer and order are fixed on Start so the mesh draws in a set order among
        // sprites.
        meshRenderer.sortingLayerName = "Default";
        meshRenderer.sortingOrder = 300;
    }

    protected override float Position
    {
        get { return offset; }
        set
        {
            offset = value;
            float localOffset = offset;

            for (; localOffset > fullRange; localOffset -= fullRange)
            {
                ;
            }
            while (localOffset < 0) localOffset += fullRange;
            meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(localOffset, 0));
        }
    }

    protected override float TargetPosition
    {
        get { return targetOffset; }
        set
        {
            // Example with fullRange 1 and current offset 0.8: a forward request of 0.2 becomes
            // 1.2, while a backward request of 0.2 stays 0.2.
            float localOffset = value;
            if (moveBackwards)
            {
                while (localOffset > offset)
                {
                    localOffset -= fullRange;
                }
            }
            else
            {
                while (localOffset < offset)
                {
                    localOffset += fullRange;
                }
            }

            targetOffset = localOffset;
        }
    }

    protected override void OnMovementComplete()
    {
        base.OnMovementComplete();
        // Wrapping the stored offset after each move keeps it from growing across many moves;
        // syncing the target leaves nothing pending.
        while (offset>fullRange)
        {
            offset -= fullRange;
        }

        while (offset < 0)
        {
            offset += fullRange;
        }

        targetOffset = offset;
    }
}
