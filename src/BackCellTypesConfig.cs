/*
 * A Unity asset that lists back cell definitions, each pairing definition data with the prefab
 * that its pool spawns. Grids look up definition data by id through FindBackCellDataById.
 */
using System;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "BackCellTypesConfig", menuName = "ScriptableObjects/Configs/BackCellTypesConfig", order = 1)]
public class BackCellTypesConfig : ScriptableObject
{
    public BackCellDefinition[] definitions;

    public BackCellDefinitionData FindBackCellDataById(int id)
    {
        // First throws InvalidOperationException when no definition has the id; if ids repeat, the
        // earliest entry in the array wins.
        return definitions.ToList().First(backCell => backCell.data.defintionId == id).data;
    }
}

[Serializable]
public class BackCellDefinition
{
    public BackCellDefinitionData data;
    public BackCell prefab;
}

[Serializable]
public class BackCellDefinitionData
{
    public int defintionId;
    public int matchColor;

    public BackCellDefinitionData(int defintionId, int? matchColor)
    {
        this.defintionId = defintionId;
        // A null matchColor makes .Value throw InvalidOperationException, so callers must pass a
        // color.
        this.matchColor = matchColor.Value;
    }
}
