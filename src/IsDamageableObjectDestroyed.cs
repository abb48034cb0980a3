/*
 * Condition asset that, once a Damage animation has completed, asks the owner's damageable
 * component whether it is destroyed; unlike CanDestroyBlocker it ignores the request's variation.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsDamageableObjectDestroyed", menuName = "ScriptableObjects/Conditions/IsDamageableObjectDestroyed", order = 1)]
public class IsDamageableObjectDestroyed : Condition
{
    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var response = stateMachineEvent as AnimationCompleteEvent;
        if (response != null && response.response.Request.Animation == GameElementAnimation.Damage)
        {
            // Owners that are not IGridElement, or that have no damageable component, give false.
            var gridElement = stateSwitcher.Owner as IGridElement;
            if (gridElement == null)
            {
                return false;
            }

            var damageable = gridElement.GetDamageableComponent();
            if (damageable != null)
            {
                return damageable.IsDestroyed();
            }
        }

        return false;
    }
}
