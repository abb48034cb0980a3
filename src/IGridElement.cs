/*
 * Grid element contract that extends state machine ownership with accessors for damage, visuals,
 * event listener and sender, movement, definition data, damage effects and state; IsDamageable
 * pairs with GetDamageableComponent and HasVisualComponent with GetVisualComponent.
 */
using EventSystem;
using StateMachine;

public interface IGridElement : IStateMachineOwner
{
    bool IsDamageable();
    IDamageable GetDamageableComponent();
    bool HasVisualComponent();
    GameElementVisual GetVisualComponent();
    IEventListener GetEventListener();
    IEventSender GetEventSender();
    RouteMovementLogic GetMovementLogic();
    GridElementDefinitionData GetDefinitionData();
    DamageEffectDefinition GetDamageEffectDefinition();
    int GetDamageVisualEffectIndex();
    GridElementState GetState();
}
