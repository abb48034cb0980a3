/*
 * Orders grid events by configured priority, then by push order, and holds back those that are
 * delayed or whose condition is not yet met. PushEvent adds to the current tick. PopEvent returns
 * the first ready event and moves held ones into the next tick, so a caller drains PopEvent until
 * it returns null and then calls StartNextTick to bring held events back. A delay counts down by
 * the deltaTime passed to each pop that reaches the event.
 */
using System;
using System.Collections.Generic;


public class EventQueue
{
    private EventQueuePriorities prioritiesConfig;

    private SortedSet<QueuedEventWrapper> currentTickQueue;
    private SortedSet<QueuedEventWrapper> nextTickQueue;

    private int eventCounter;

    public EventQueue(EventQueuePriorities priorities)
    {
        prioritiesConfig = priorities;

        currentTickQueue = new SortedSet<QueuedEventWrapper>();
        nextTickQueue = new SortedSet<QueuedEventWrapper>();
    }

    public void StartNextTick()
    {
        currentTickQueue.UnionWith(nextTickQueue);
        nextTickQueue.Clear();
    }

    public void PushEvent(IGridEvent multipurposeEvent, float delay = 0f, Func<bool> processCondition = null)
    {
        int priority;
        try
        {
            // Event types missing from the priorities asset throw there and fall back to 0, the
            // same value as the first configured entry.
            priority = prioritiesConfig.GetEventPriority(multipurposeEvent);
        }catch
        {
            priority = 0;
        }
        QueuedEventWrapper wrapper = new QueuedEventWrapper(priority, NextEventCounter(), multipurposeEvent);
        if(delay > 0)
        {
            wrapper.Delay = delay;
        }
        if(processCondition != null)
        {
            wrapper.ProcessCondition = processCondition;
        }
        if (currentTickQueue.Contains(wrapper))
        {
            currentTickQueue.Remove(wrapper);
        }
        currentTickQueue.Add(wrapper);
    }

    public IGridEvent PopEvent(float deltaTime)
    {
        if (CurrentTickQueueEmpty())
        {
            return null;
        }

        // Min is the lowest priority value, and among equal priorities the earliest counter.
        QueuedEventWrapper wrapper = currentTickQueue.Min;
        currentTickQueue.Remove(wrapper);

        if (wrapper.Delay > 0)
        {
            // The wrapper is already out of the set before Delay changes, and Delay plays no part
            // in ordering. With delay 0.5 and deltaTime 0.2 the event is held for three ticks
            // (0.3, 0.1, -0.1) and returned on the fourth.
            wrapper.Delay -= deltaTime;
            nextTickQueue.Add(wrapper);
            return PopEvent(deltaTime);
        }
        // A false condition defers the event by one tick, and the condition is checked again on
        // every later pop.
        if(wrapper.ProcessCondition != null && wrapper.ProcessCondition() == false)
        {
            nextTickQueue.Add(wrapper);
            return PopEvent(deltaTime);
        }
        return wrapper.GridEvent;
    }

    public bool CurrentTickQueueEmpty()
    {
        return currentTickQueue.Count == 0;
    }

    public bool IsEmpty()
    {
        // Unlike CurrentTickQueueEmpty, this also counts events held for the next tick.
        return currentTickQueue.Count == 0 && nextTickQueue.Count == 0;
    }

    private int NextEventCounter()
    {
        try
        {
            eventCounter++;
        }
        catch (OverflowException)
        {
            eventCounter = 0;
        }

        return eventCounter;
    }

    private class QueuedEventWrapper : IComparable
    {
        private int priority;
        private int timestamp;
        private float delay;
        private Func<bool> condition;
        private IGridEvent gridEvent;

        public float Delay { get => delay; set => delay = value; }
        public Func<bool> ProcessCondition { get => condition; set => condition = value; }
        public IGridEvent GridEvent { get => gridEvent; }
        
        public QueuedEventWrapper(int priority, int timestamp, IGridEvent gridEvent)
        {
            this.priority = priority;
            this.timestamp = timestamp;
            this.gridEvent = gridEvent;
        }

        /// <summary>
        /// Compares by priority, then counter, then grid position; the SortedSet treats a zero
        /// result as the same entry.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as QueuedEventWrapper;
            var result = priority.CompareTo(other.priority);
            if(result == 0)
            {
                result = timestamp.CompareTo(other.timestamp);
            }
            if(result == 0)
            {
                result = gridEvent.GridPosition.CompareTo(other.GridEvent.GridPosition);
                return result;
            }
            return result;
        }
    }
}
