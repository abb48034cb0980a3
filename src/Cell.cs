/*
 * Wraps one board cell at a fixed grid position and sits between its assigned piece and the cell's
 * own listeners. Events arriving in ReceiveEvent are handled in one of three ways. Some are
 * rebuilt as cell-level events carrying the position. Some have the position stamped onto them and
 * are re-sent. Anything else is handed down to the piece. AssignPiece and ClearAssignedPiece move
 * the subscription, so only the current piece is listened to. A separate temporary-piece slot is
 * kept alongside but takes no part in routing.
 */
using EventSystem;
using System;
using UnityEngine;

public class Cell : MonoBehaviour, IEventListener, IEventSender
{
    EventSender eventSender = new EventSender();

    Piece assignedPiece;
    Piece temporaryPiece;
    GridPosition position;
    bool isHole;
    bool isBottom;

    public Piece AssignedPiece => assignedPiece;
    public Piece TemporaryPiece => temporaryPiece;
    public GridPosition Position => position;
    /// <summary>
    /// With no assigned piece the cell reports it can neither match nor swap.
    /// </summary>
    public bool CanMatch => AssignedPiece != null ? assignedPiece.State.Capabilities.CanMatch : false;
    public bool CanSwap => AssignedPiece != null ? assignedPiece.State.Capabilities.CanSwap : false;
    public bool IsHole { get => isHole; set => isHole = value; }
    public bool IsBottom { get => isBottom; set => isBottom = value; }
    /// <summary>
    /// Null means the cell is empty; otherwise this is the piece definition's match colour.
    /// </summary>
    public int? PieceColor => AssignedPiece == null ? null : (int?)assignedPiece.State.DefinitionData.MatchColor;
    /// <summary>
    /// When the cell is empty this reads TimestampProvider.Timestamp, which advances the shared
    /// counter on every read, so two reads on an empty cell give different values.
    /// </summary>
    public int PieceUpdateTimestamp => AssignedPiece != null ? assignedPiece.State.Timestamp : TimestampProvider.Timestamp;

    public void Init(GridPosition position)
    {
        this.position = position;
    }

    /// <summary>
    /// Type checks run in order and the first match wins. Every branch except the last sends to the
    /// cell's listeners rather than to the piece. The destruction, damage and activation events are
    /// re-sent as the same objects with GridPosition overwritten to this cell. State updates and
    /// the two trigger events are replaced by new events built with the position.
    /// </summary>
    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is IGridElementStateUpdate)
        {
            var message = new CellStateChangedEvent(this.position);
            this.eventSender.SendEventToListeners(message);
        }
        else if (multipurposeEvent is TriggerDamageEffectEvent)
        {
            var convertedEvent = multipurposeEvent as TriggerDamageEffectEvent;
            var newEvent = new ApplyDamageEffectEvent(this.position, convertedEvent.damageEffect, convertedEvent.visualEffectId);
            this.eventSender.SendEventToListeners(newEvent);
        }
        else if (multipurposeEvent is TriggerColorBombEffectEvent)
        {
            var convertedEvent = multipurposeEvent as TriggerColorBombEffectEvent;
            var newEvent = new ApplyColorBombEffectEvent(this.position, convertedEvent.color, convertedEvent.replaceIds);
            this.eventSender.SendEventToListeners(newEvent);
        }
        else if (multipurposeEvent is GridElementDestructionStartEvent)
        {
            var convertedEvent = multipurposeEvent as GridElementDestructionStartEvent;
            convertedEvent.GridPosition = position;
            this.eventSender.SendEventToListeners(convertedEvent);
        }
        else if (multipurposeEvent is GridElementDestructionCompleteEvent)
        {
            var convertedEvent = multipurposeEvent as GridElementDestructionCompleteEvent;
            convertedEvent.GridPosition = position;
            this.eventSender.SendEventToListeners(convertedEvent);
        }
        else if (multipurposeEvent is GridElementReceivedDamageEvent)
        {
            var convertedEvent = multipurposeEvent as GridElementReceivedDamageEvent;
            convertedEvent.GridPosition = position;
            this.eventSender.SendEventToListeners(convertedEvent);
        }
        else if (multipurposeEvent is RequestGridElementActivationEvent)
        {
            var convertedEvent = multipurposeEvent as RequestGridElementActivationEvent;
            convertedEvent.GridPosition = position;
            this.eventSender.SendEventToListeners(convertedEvent);
        }
        else
        {
            // Unrecognised events go to the piece; with no piece they are dropped.
            assignedPiece?.ReceiveEvent(multipurposeEvent);
        }
    }

    /// <summary>
    /// Unsubscribes from the old piece before subscribing to the new one, so a replaced piece stops
    /// reaching this cell; passing null just detaches. No CellStateChangedEvent is sent here.
    /// </summary>
    public void AssignPiece(Piece piece)
    {
        if (assignedPiece != null)
        {
            assignedPiece.UnsubscribeFromEvents(this);
        }
        
        if(piece != null)
            piece.SubscribeForEvents(this, new Type[] { typeof(IEventOriginatingFromPiece) });
        
        assignedPiece = piece;
    }

    public void ClearAssignedPiece()
    {
        if (assignedPiece != null) assignedPiece.UnsubscribeFromEvents(this);
        this.assignedPiece = null;
        // Unlike AssignPiece, clearing is announced, so listeners learn the cell became empty.
        this.eventSender.SendEventToListeners(new CellStateChangedEvent(this.position));
    }

    public void SubscribeForEvents(IEventListener listener, Type[] eventTypes)
    {
        this.eventSender.SubscribeForEvents(listener, eventTypes);
    }

    public void UnsubscribeFromEvents(IEventListener listener)
    {
        this.eventSender.UnsubscribeFromEvents(listener);
    }

    public void ClearAllListeners()
    {
        this.eventSender.ClearAllListeners();
    }

    /// <summary>
    /// Overwrites any existing temporary piece without checking; CanHaveTemporaryPiece reports
    /// whether the slot is free.
    /// </summary>
    public void SetTemporaryPiece(Piece temporaryPiece)
    {
        this.temporaryPiece = temporaryPiece;
    }

    public void ClearTemporaryPiece()
    {
        this.temporaryPiece = null;
    }

    public bool CanHaveTemporaryPiece()
    {
        return this.temporaryPiece == null;
    }

    public bool NeedsPiece()
    {
        return this.assignedPiece == null;
    }
}
