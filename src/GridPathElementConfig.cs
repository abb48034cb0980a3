/*
 * Config asset listing path tile definitions; GetDefinition scans them in order, returns the first
 * with a matching id and throws when none matches.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GridPathElementsConfig", menuName = "ScriptableObjects/Configs/GridPathElementsConfig", order = 1)]
public class GridPathElementsConfig : ScriptableObject
{
    [SerializeField] private GridPathElementDefinition[] definitions;

    public GridPathElementDefinition GetDefinition(int id)
    {
        foreach (var def in definitions)
        {
            if (def.id == id)
            {
                return def;
            }
        }

        throw new System.Exception("Path object definition for id " + id + " not found");
    }
}

[System.Serializable]
public class GridPathElementDefinition
{
    [HideInInspector] public string name;
    public int id;
    public BackCell prefab;
    /// <summary>
    /// Neighbour offsets tried in order by GridPathBuilder; earlier entries win when choosing the
    /// next cell.
    /// </summary>
    public GridPosition[] availbleDirections;
}
