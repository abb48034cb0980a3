/*
 * Lists event types in queue priority order and looks up the priority for an event's runtime type.
 */
using System;

using UnityEngine;


[CreateAssetMenu(
    fileName = "EventQueuePriority",
    menuName = "ScriptableObjects/Configs/EventQueuePriority",
    order = 1)]
public class EventQueuePriorities : ScriptableObject
{
    public EventQueuePriority[] priorities;
    
    public int GetEventPriority(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        Type type = multipurposeEvent.GetType();
        foreach(EventQueuePriority priority in priorities)
        {
            // Only an exact type match counts, so derived types need their own entry; no match
            // throws.
            if(priority.eventType.Type == type)
            {
                return priority.priority;
            }
        }

        throw new Exception(string.Format("Priority for event type {0} not specified", type));
    }

    private void OnValidate()
    {
        for(int i = 0; i < priorities.Length; i++)
        {
            priorities[i].name = priorities[i].eventType?.Type?.ToString();
            // Whenever the asset is edited, priority is rewritten to the array index, so entries
            // earlier in the list are popped first by EventQueue.
            priorities[i].priority = i;
        }
    }
}


[System.Serializable]
public class EventQueuePriority
{
    [HideInInspector]
    public string name;
    [TypeReferences.Inherits(typeof(EventSystem.IMultipurposeEvent))]
    public TypeReferences.TypeReference eventType;
    public int priority;
}
