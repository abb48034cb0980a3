/*
 * Grid element that rides on a parent Piece: it owns its state and state machine but borrows most
 * behaviour from the parent. Init must run first, building the state from definition data and
 * binding the state machine to this owner. AttachTo must run before any call that delegates to the
 * parent. Events given to its listener flow through a ForwardredEventTransmitter into the parent's
 * ForwardEvent. Events given to ReceiveEvent go into its own state machine. A
 * GridElementAttachmentLink lets it pass events to a linked parent attachment.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class GridElementAttachment : MonoBehaviour, IGridElement, IStateMachineOwner, IForwardedEventReceiver, IEventListener, IPoolableGameObject
{
    public DamageableGridElement damageableComponent;
    public GameElementVisual visualComponent;
    public PieceStateMachine stateMachine;

    ForwardredEventTransmitter eventTransmitter;

    GridElementDefinitionData definitionData;
    public GridElementState state;
    public GridElementAttachmentLink link;

    Piece parent;
    public Piece Parent => parent;

    public void Init(GridElementDefinitionData definitionData)
    {
        this.definitionData = definitionData;
        state = new GridElementState(definitionData, new GridElementCapabilities(), new GridElementStatus());
        stateMachine.Init(this);
    }

    public void AttachTo(Piece parent)
    {
        this.parent = parent;
        // This transmitter is what GetEventListener returns; whatever it receives goes to the
        // parent with this attachment as sender.
        eventTransmitter = new ForwardredEventTransmitter(this, parent);
    }

    public void DetachFromParent()
    {
        this.parent = null;
    }

    /// <summary>
    /// Uses its own damageable component when one is set, otherwise the parent's, which needs a
    /// parent attached.
    /// </summary>
    public IDamageable GetDamageableComponent()
    {
        if (damageableComponent == null)
        {
            return parent.GetDamageableComponent();
        }
        return damageableComponent;
    }

    /// <summary>
    /// An attachment has no damage effect of its own and reports -1 as its visual effect index.
    /// </summary>
    public DamageEffectDefinition GetDamageEffectDefinition() => null;

    public int GetDamageVisualEffectIndex() => -1;

    public GridElementDefinitionData GetDefinitionData() => definitionData;

    public IEventListener GetEventListener() => eventTransmitter;

    /// <summary>
    /// The event sender and movement always come from the parent, so these need AttachTo first.
    /// </summary>
    public IEventSender GetEventSender() => parent.GetEventSender();

    public RouteMovementLogic GetMovementLogic() => parent.GetMovementLogic();

    public GameElementVisual GetVisualComponent()
    {
        if (visualComponent == null) return parent.GetVisualComponent();
        return visualComponent;
    }

    public bool HasVisualComponent() => GetVisualComponent() != null;

    public bool IsDamageable()
    {
        var damageable = GetDamageableComponent();
        return damageable != null && damageable.CanTakeDamage();
    }

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        this.stateMachine.ReceiveEvent(multipurposeEvent);
    }

    /// <summary>
    /// Whatever sender came in, this attachment is passed up as the sender; events are dropped
    /// while detached.
    /// </summary>
    public void ForwardEvent(IMultipurposeEvent multipurposeEvent, IForwardedEventReceiver sender)
    {
        if (this.parent != null)
        {
            this.parent.ForwardEvent(multipurposeEvent, this);
        }
    }

    public void ForwardEventToLinkParent(IMultipurposeEvent multipurposeEvent, IForwardedEventReceiver sender)
    {
        if (link != null && link.parent != null)
        {
            // ReceiveEvent on the link parent feeds that attachment's state machine rather than
            // forwarding further.
            link.parent.ReceiveEvent(multipurposeEvent);
        }
    }

    public void OnSpawn()
    {
        // Restores unit scale each time the object is reused from the pool.
        transform.localScale = Vector3.one;

    }

    public void OnDespawn()
    {

    }

    public GridElementState GetState()
    {
        return state;
    }
}

/// <summary>
/// Adapter that turns IEventListener calls into ForwardEvent calls, with the sender and receiver
/// fixed at construction.
/// </summary>
public class ForwardredEventTransmitter : IEventListener
{
    IForwardedEventReceiver forwardedEventSender;
    IForwardedEventReceiver forwardedEventReceiver;

    public ForwardredEventTransmitter(IForwardedEventReceiver forwardedEventSender, IForwardedEventReceiver forwardedEventReceiver)
    {
        this.forwardedEventSender = forwardedEventSender;
        this.forwardedEventReceiver = forwardedEventReceiver;
    }

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        this.forwardedEventReceiver.ForwardEvent(multipurposeEvent, this.forwardedEventSender);
    }
}
