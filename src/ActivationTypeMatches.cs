/*
 * Condition asset that passes only for a DamageEvent whose source is an ActivationDamageSource
 * with the configured activationType; any other event or source type gives false.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ActivationTypeMatches", menuName = "ScriptableObjects/Conditions/ActivationTypeMatches", order = 1)]
public class ActivationTypeMatches : Condition
{
    /// <summary>
    /// Value compared with the source's ActivationType; set on the asset.
    /// </summary>
    public ActivationType activationType;

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var damageEvent = stateMachineEvent as DamageEvent;
        if (damageEvent != null)
        {
            var activationDamageSource = damageEvent.DamageSource as ActivationDamageSource;  
            if (activationDamageSource != null && activationDamageSource.ActivationType == activationType)
            {
                return true;
            }                
        }

        return false;
    }
}
