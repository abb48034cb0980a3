/*
 * Config asset that maps particle ids to pooled particle prefabs; FindDataById returns the first
 * entry with a matching ID, or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "CellsGridParticleConfig" , menuName = "ScriptableObjects/Configs/CellsGridParticleConfig", order = 1)]
public class CellsGridParticleConfig : ScriptableObject
{
    public List<CellsGridParticleData> cellsGridParticles;

    public CellsGridParticleData FindDataById(int id) => cellsGridParticles.FirstOrDefault(x => x.ID == id);
}

[System.Serializable]
public class CellsGridParticleData
{
    public int ID;
    public CellsGridParticle Prefab;
}
