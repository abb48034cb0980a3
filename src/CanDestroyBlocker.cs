/*
 * Condition asset that fires after a Damage animation completes, but only when the request's
 * Variation equals the owner's remaining health and its damageable reports itself destroyed.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "CanDestroyBlocker", menuName = "ScriptableObjects/Conditions/CanDestroyBlocker", order = 1)]
public class CanDestroyBlocker : Condition
{
    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var response = stateMachineEvent as AnimationCompleteEvent;
        if (response != null && response.response.Request.Animation == GameElementAnimation.Damage)
        {
            // Owners that are not grid elements never pass.
            var gridElement = stateSwitcher.Owner as IGridElement;
            if (gridElement == null)
            {
                return false;
            }

            var damageable = gridElement.GetDamageableComponent();
            // Example: Variation 0, RemainingHealth 0 and IsDestroyed true give true; Variation 1
            // with health 0 gives false.
            if (damageable != null && response.response.Request.Variation == damageable.RemainingHealth())
            {
                return damageable.IsDestroyed();
            }
        }

        return false;
    }
}
