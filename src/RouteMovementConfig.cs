/*
 * Keeps the movement parameter sets for each route type as an editable asset.
 */
using System.Collections.Generic;

using UnityEngine;


[CreateAssetMenu(
    fileName = "RouteMovementConfig",
    menuName = "ScriptableObjects/Configs/RouteMovement",
    order = 1)]
public class RouteMovementConfig : ScriptableObject
{
    public List<RouteMovementDefintion> defintions;

    public RouteMovementDefintion GetDefintion(RouteMovementDefintion.RouteMovementType type)
    {
        // Returns the first entry of the given type, or null when none matches, so callers must
        // handle a missing type.
        foreach(RouteMovementDefintion def in defintions)
        {
            if (def.type == type)
            {
                return def;
            }
        }
        return null;
    }
}
