/*
 * Event for a match carrying its damage source and an optional world position; a non-null
 * BonusPosition is what ShouldCombineToMatch checks.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class MatchEvent : IStateMachineEvent, IMultipurposeEvent
{
    Vector3? bonusPosition;
    IDamageSource damageSource;

    public Vector3? BonusPosition { get { return bonusPosition; } }
    public IDamageSource DamageSource { get { return damageSource; } }

    public MatchEvent(Vector3? bonusPosition, IDamageSource damageSource)
    {
        this.bonusPosition = bonusPosition;
        this.damageSource = damageSource;
    }
}
