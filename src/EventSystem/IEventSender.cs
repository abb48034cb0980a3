/*
 * Sender contract: register a listener for given event types, remove one, or clear all.
 */
using System;

namespace EventSystem
{
    public interface IEventSender
    {
        void SubscribeForEvents(IEventListener listener, Type[] eventTypes);
        void UnsubscribeFromEvents(IEventListener listener);
        void ClearAllListeners();
    }
}
