using EventSystem;
using StateMachine;

/// <summary>
/// Asks the owning piece to run its colour bomb effect.
/// </summary>
public class TriggerColorBombEffectEvent : IEventOriginatingFromPiece, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent
{
    // if set, the effect will target this color
    public int? color;

    // if set, this bomb should replace the ids for any other bombs
    public int[] replaceIds;

    public TriggerColorBombEffectEvent(
        int? color = null,
        int[] replaceIds = null
    )
    {
        // Zero, negative or null colours all become null, so only a positive colour narrows the
        // target; 3 stays 3, 0 becomes null.
        this.color = color > 0 ? color : null;
        this.replaceIds = replaceIds;
    }
}
