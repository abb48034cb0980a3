/*
 * Pairs the original animation request with its result, both read-only from outside, for callers
 * of GameElementVisual.PlayAnimation.
 */
using UnityEngine;

public class GameElementAnimationResponse
{

    public GameElementAnimationResponse(GameElementAnimationRequest request, GameElementAnimationResult result)
    {
        this.Request = request;
        this.Result = result;
    }

    public GameElementAnimationRequest Request { get; private set; }
    public GameElementAnimationResult Result { get; private set; }
}
