/*
 * State-machine arguments that decide whether an event passes a filter: its type must be
 * assignable to at least one include type and to no exclude type. The defaults include
 * IStateMachineEvent itself with no excludes, so every event passes.
 */
using StateMachine;
using System.Collections.Generic;
using TypeReferences;
using UnityEngine;

public class EventTypeFilterArgs : IStateArgs
{
    [HideInInspector] public const string name = "Messages filter";

    [Inherits(typeof(IStateMachineEvent), IncludeBaseType = true)] public List<TypeReference> include = new List<TypeReference>() { new TypeReference(typeof(IStateMachineEvent)) };
    [Inherits(typeof(IStateMachineEvent), IncludeBaseType = true)] public List<TypeReference> exclude = new List<TypeReference>();

    /// <summary>
    /// Exclusion is only checked after an include matched. IsAssignableFrom also covers the exact
    /// type, so the equality test is a shortcut. An empty include list rejects everything.
    /// </summary>
    public bool DoesEventTypeMatch(IStateMachineEvent stateMachineEvent)
    {
        bool matches = false;
        var eventType = stateMachineEvent.GetType();

        foreach (var includeType in include)
        {
            if (includeType.Type == eventType || includeType.Type.IsAssignableFrom(eventType))
            {
                matches = true;
                break;
            }
        }

        if (matches)
        {
            foreach (var excludeType in exclude)
            {
                if (excludeType.Type.IsAssignableFrom(eventType))
                {
                    matches = false;
                    break;
                }
            }
        }
        return matches;
    }
}
