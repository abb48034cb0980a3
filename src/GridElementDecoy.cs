/*
 * Placeholder grid element that only carries definition data built from an id, which fills the
 * first two definition fields while the rest get fixed values. Every other accessor returns null,
 * false or a constant, so it has no state, events, visuals, movement or damage.
 */
using EventSystem;
using StateMachine;

public class GridElementDecoy : IGridElement, IStateMachineOwner
{
    GridElementDefinitionData defData;
    public GridElementDecoy(int id)
    {
        this.defData = new GridElementDefinitionData(id, id, 0, false, false, false);
    }

    public IDamageable GetDamageableComponent() => null;

    public DamageEffectDefinition GetDamageEffectDefinition() => null;

    public int GetDamageVisualEffectIndex() => 0;

    public GridElementDefinitionData GetDefinitionData() => defData;

    public IEventListener GetEventListener() => null;

    public IEventSender GetEventSender() => null;

    public RouteMovementLogic GetMovementLogic() => null;

    public GridElementState GetState() => null;

    public GameElementVisual GetVisualComponent() => null;

    public bool HasVisualComponent() => false;

    public bool IsDamageable() => false;
}
