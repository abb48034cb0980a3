/*
 * Keeps a registry of listeners, each with the event types it wants. An event is delivered to
 * every listener whose list is empty or holds a type that the event's type can be assigned to.
 */
using System;
using System.Collections.Generic;

namespace EventSystem
{
    public class EventSender : IEventSender
    {
        private Dictionary<IEventListener, Type[]> listeners = new Dictionary<IEventListener, Type[]>();

        public void ClearAllListeners()
        {
            listeners.Clear();
        }

        public int GetNumListeners()
        {
            return listeners.Count;
        }

        public void SubscribeForEvents(IEventListener listener, Type[] eventTypes)
        {
            // A repeat subscription is ignored, so the first type list stays in force; to change
            // the list, unsubscribe first.
            if (!listeners.ContainsKey(listener))
            {
                listeners.Add(listener, eventTypes);
            }
        }

        public void UnsubscribeFromEvents(IEventListener listener)
        {
            listeners.Remove(listener);
        }

        public void SendEventToListeners(IMultipurposeEvent multipurposeEvent)
        {
            // Recipients are gathered before any delivery, so a listener can subscribe or
            // unsubscribe inside ReceiveEvent without altering the dictionary mid-loop. The
            // ContainsKey check then skips any listener removed by an earlier recipient.
            var recipients = new HashSet<IEventListener>();
            foreach (var pair in listeners)
            {
                if (pair.Value.Length == 0)
                {
                    recipients.Add(pair.Key);
                }
                else
                {
                    foreach (Type eventType in pair.Value)
                    {
                        // Base types match derived events, so subscribing to IMultipurposeEvent
                        // receives everything, the same as an empty list.
                        if (eventType.IsAssignableFrom(multipurposeEvent.GetType()))
                        {
                            recipients.Add(pair.Key);
                            break;
                        }
                    }
                }
            }

            foreach (var listener in recipients)
            {
                if (listeners.ContainsKey(listener))
                {
                    listener.ReceiveEvent(multipurposeEvent);
                }
            }
        }
    }
}
