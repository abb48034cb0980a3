/*
 * An event carrying a damage effect definition to trigger, with an optional visual effect id that
 * stays null when none is given.
 */
using EventSystem;
using StateMachine;

public class TriggerDamageEffectEvent : IEventOriginatingFromPiece, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent
{
    public DamageEffectDefinition damageEffect;
    public int? visualEffectId;

    public TriggerDamageEffectEvent(
        DamageEffectDefinition damageEffect,
        int? visualEffectId = null
    )
    {
        this.damageEffect = damageEffect;
        this.visualEffectId = visualEffectId;
    }
}
