/*
 * An event carrying a position relative to the receiver and the damage source of a nearby
 * destruction. DamageByNearbyDestruction accepts it but substitutes its own damage source without
 * reading either value.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class NearbyElementDestroyerEvent : IStateMachineEvent, IMultipurposeEvent
{
    private GridPosition relativePosition;
    private IDamageSource damageSource;

    public GridPosition RelativePosition
    {
        get
        {
            return relativePosition;
        }
    }

    public IDamageSource DamageSource
    {
        get
        {
            return damageSource;
        }
    }

    public NearbyElementDestroyerEvent(GridPosition relativePosition, IDamageSource damageSource)
    {
        this.relativePosition = relativePosition;
        this.damageSource = damageSource;
    }
}
