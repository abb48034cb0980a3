/*
 * Event carrying an IDamageSource, set only by the constructor, for damage conditions to inspect.
 */
using EventSystem;
using StateMachine;

public class DamageEvent : IStateMachineEvent, IMultipurposeEvent
{
    public IDamageSource DamageSource { get; private set; }

    public DamageEvent(IDamageSource damageSource)
    {
        DamageSource = damageSource;
    }
}
