/*
 * Carries a damage effect request for one grid cell, with an optional delay before it is acted on
 * and an optional effect object id.
 */
using EventSystem;
using StateMachine;


public class ApplyDamageEffectEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public float callDelaySec = 0;
    public GridPosition position;
    public DamageEffectDefinition damageEffect;
    public int? effectObjectID;

    /// <summary>
    /// Forwards to the other constructor with a callDelaySec of zero.
    /// </summary>
    public ApplyDamageEffectEvent(GridPosition position, DamageEffectDefinition damageEffect, int? effectObjectID = null) : this(position, damageEffect, 0, effectObjectID)
    {
        
    }

    public ApplyDamageEffectEvent(GridPosition position, DamageEffectDefinition damageEffect, float callDelaySec, int? effectObjectID = null)
    {
        this.position = position;
        this.damageEffect = damageEffect;
        this.callDelaySec = callDelaySec;
        this.effectObjectID = effectObjectID;
    }

    public GridPosition GridPosition => position;
}
