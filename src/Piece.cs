/*
 * A grid piece that owns a state machine and a stack of attachments layered over its state. An
 * incoming event goes to the top attachment, which can forward it down the stack until it reaches
 * the piece. There it is sent to the piece's subscribers, the state machine among them. Each
 * attachment's state is set as the override data of the layer beneath it. Init subscribes the
 * state machine, and every unsubscribe or clear resubscribes it so it keeps receiving state
 * machine events.
 */
using System;
using System.Collections.Generic;
using EventSystem;
using StateMachine;
using UnityEngine;

public class Piece : MonoBehaviour, IGridElement, IStateMachineOwner, IEventSender, IEventListener, IForwardedEventReceiver, IPoolableGameObject
{
	[SerializeField]
	PieceStateMachine stateMachine;

	[SerializeField]
	GameElementVisual visual;

	[SerializeField]
	DamageableGridElement damageableComponent;

	EventSender eventSender = new EventSender();
		
	List<GridElementAttachment> attachments = new List<GridElementAttachment>();

	public int damageVisualEffectIndex = -1;
	
	GridElementDefinitionData definitionData;
	GridElementState state;
	public GridElementState State => state;

	[SerializeField] private RouteMovementLogic movementLogic;

	public DamageEffectDefinition damageEffectDefinition;

	/// <summary>
	/// The last attachment added is the top; null when there are none.
	/// </summary>
	private GridElementAttachment TopAttachment
	{
		get
		{
			if (attachments.Count > 0)
				return attachments[attachments.Count - 1];

			return null;
		}
	}

	public void Init(GridElementDefinitionData definitionData)
	{
		this.definitionData = definitionData;
		// Writes the instance id into the passed data object; the name suffix below uses the same
		// id.
		this.definitionData.InstanceId = GetInstanceID();
		state = new GridElementState(definitionData, new GridElementCapabilities(), new GridElementStatus());
		stateMachine.Init(this);
		// Without this subscription, events sent from the piece never reach its state machine.
		SubscribeForEvents(stateMachine, new Type[] { typeof(IStateMachineEvent) });

		gameObject.name = gameObject.name + " " + GetInstanceID().ToString();
	}
	
	public bool HasVisualComponent()
	{
		return visual != null;
	}

	public IDamageable GetDamageableComponent()
	{
		return damageableComponent;
	}

	public GameElementVisual GetVisualComponent()
	{
		return visual;
	}
	
	public bool IsDamageable()
	{
		return damageableComponent != null && damageableComponent.CanTakeDamage();
	}

	public void SubscribeForEvents(IEventListener listener, Type[] eventTypes)
	{
		eventSender.SubscribeForEvents(listener, eventTypes);
	}

	public void UnsubscribeFromEvents(IEventListener listener)
	{
		eventSender.UnsubscribeFromEvents(listener);
		
		// HACK: This is to fix problems caused due to CleanBoard system with bombs and movers
		SubscribeForEvents(stateMachine, new Type[] { typeof(IStateMachineEvent) });
	}

	public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
	{
		// With attachments present, the top one sees the event first and may pass it down through
		// ForwardEvent; otherwise the event goes straight to the subscribers.
		if (attachments.Count > 0)
			TopAttachment.ReceiveEvent(multipurposeEvent);
		else
			ProcessEvent(multipurposeEvent);
	}

	void ProcessEvent(IMultipurposeEvent multipurposeEvent)
	{
		eventSender.SendEventToListeners(multipurposeEvent);
	}
	
	public IEventListener GetEventListener()
	{
		return this;
	}

	public GridElementDefinitionData GetDefinitionData()
	{
		return definitionData;
	}

	public void ClearAllListeners()
	{
		eventSender.ClearAllListeners();
		
		// HACK: This is to fix problems caused due to CleanBoard system with bombs and movers
		SubscribeForEvents(stateMachine, new Type[] { typeof(IStateMachineEvent) });
	}

	public IEventSender GetEventSender()
	{
		return this;
	}
	
	public RouteMovementLogic GetMovementLogic()
	{
		return movementLogic;
	}
	
	public DamageEffectDefinition GetDamageEffectDefinition()
	{
		return damageEffectDefinition;
	}
	
	public int GetDamageVisualEffectIndex()
	{
		return damageVisualEffectIndex;
	}

	public void AddAttachment(GridElementAttachment attachment, bool reset = false)
	{
		if(reset)
			stateMachine.ClearState();
		
		// The new attachment's state becomes the override of the previous top, or of the piece's
		// own state when it is the first, so the chain has one link per layer.
		if (TopAttachment == null)
			state.SetOverrideData(attachment.state);
		else
			TopAttachment.state.SetOverrideData(attachment.state);

		attachments.Add(attachment);
		
		// visual is dereferenced here, so attaching needs a visual component.
		attachment.transform.SetParent(visual.transform);
		attachment.transform.localPosition = Vector3.zero;
		
		attachment.AttachTo(this);
	}

	void RemoveAttachment(GridElementAttachment attachment)
	{
		for (int i = 0; i < attachments.Count; i++)
		{
			if (attachments[i] == attachment)
			{
				// Relinks around the removed layer: a middle layer's neighbours are joined, and
				// removing the top clears the override on the layer below. With A, B and C
				// attached, removing B sets C as A's override.
				if (i < attachments.Count - 1)
				{
					if (i > 0)
						attachments[i - 1].state.SetOverrideData(attachments[i + 1].state);
					else
						state.SetOverrideData(attachments[i + 1].state);
				}
				else
				{
					if (i > 0)
						attachments[i - 1].state.ClearOverrideData();
					else
						state.ClearOverrideData();
				}
			}
		}

		attachments.Remove(attachment);
		
		attachment.transform.SetParent(null);
	}

	public void RemoveAttachmentAndReset(GridElementAttachment attachment)
	{
		RemoveAttachment(attachment);
		// The state machine is cleared only after the layer is unlinked, and then it receives a
		// ResetEvent.
		stateMachine.ClearState();
		stateMachine.ReceiveEvent(new ResetEvent());
	}
	
	public List<GridElementAttachment> ClearAttachments()
	{
		List<GridElementAttachment> removedAttachments = new List<GridElementAttachment>();
		// The list is copied first because RemoveAttachment changes it, and changing a list while
		// iterating it with foreach throws.
		foreach (var attachment in attachments)
		{
			removedAttachments.Add(attachment);
		}

		foreach (var attachment in removedAttachments)
		{
			RemoveAttachment(attachment);
		}

		return removedAttachments;
	}

	public List<GridElementAttachment> GetAttachments()
	{
		return attachments;
	}

	public void ForwardEvent(IMultipurposeEvent multipurposeEvent, IForwardedEventReceiver sender)
	{
		int? attachmentToProcessIndex = null;
		for (int i = 0; i < attachments.Count; ++i)
		{
			if (attachments[i] == sender)
			{
				attachmentToProcessIndex = i;
				break;
			}
		}

		if (attachmentToProcessIndex == null)
		{
			var attachment = sender as GridElementAttachment;
			throw new Exception("Trying to process a <" + multipurposeEvent.GetType() + ">message from attachment" + attachment.name + "that isn't attached to " + name);
		}

		// The attachment at index i hands the event to the one at i-1, and the bottom one hands it
		// to the piece's subscribers; a sender that is not attached throws above.
		if (attachmentToProcessIndex.Value > 0)
		{
			attachments[attachmentToProcessIndex.Value - 1].ReceiveEvent(multipurposeEvent);
		}
		else
		{
			ProcessEvent(multipurposeEvent);
		}
	}

	public void ForwardEventToLinkParent(IMultipurposeEvent multipurposeEvent, IForwardedEventReceiver sender)
	{
		int? attachmentToProcessIndex = null;
		for (int i = 0; i < attachments.Count; ++i)
		{
			if (attachments[i] == sender)
			{
				attachmentToProcessIndex = i;
				break;
			}
		}

		if (attachmentToProcessIndex == null)
		{
			var attachment = sender as GridElementAttachment;
			throw new Exception("Trying to process a <" + multipurposeEvent.GetType() + ">message from attachment" + attachment.name + "that isn't attached to " + name);
		}

		// Events from the top attachment go no further.
		if (attachmentToProcessIndex.Value < attachments.Count - 1)
		{
			attachments[attachmentToProcessIndex.Value].ForwardEventToLinkParent(multipurposeEvent, sender);
		}
	}

	public void OnSpawn()
	{
		gameObject.SetActive(true);
	}

	public void OnDespawn()
	{
		gameObject.SetActive(false);
		// Resets the name so the instance id suffix added in Init does not pile up when the piece
		// is reused from the pool.
		gameObject.name = "Piece";
	}

	public GridElementState GetState()
	{
		return state;
	}
}
