/*
 * Condition asset that passes when an AnimationCompleteEvent's request names requiredAnimation
 * and, unless requiredVariation is -1, the same variation; the response Result is not checked.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationCompleted", menuName = "ScriptableObjects/Conditions/AnimationCompleted", order = 1)]
public class AnimationCompleted : Condition
{
    public GameElementAnimation requiredAnimation;
    /// <summary>
    /// -1 accepts any variation; e.g. 2 passes only for a request with Variation 2.
    /// </summary>
    public int requiredVariation = -1;

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var animationCompleteEvent = stateMachineEvent as AnimationCompleteEvent;
        if (animationCompleteEvent != null && animationCompleteEvent.response.Request.Animation == requiredAnimation)
        {
            if (requiredVariation == -1 || animationCompleteEvent.response.Request.Variation == requiredVariation)
            {
                return true;
            }
        }

        return false;
    }
}
