/*
 * Asset that maps piece type ids to score values; a lookup takes the first entry that lists the
 * id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "GameplayScoreConfig", menuName = "ScriptableObjects/Configs/GameplayScoreConfig", order = 1)]
public class GameplayScoreConfig : ScriptableObject
{
    public List<GameplayScoreObject> gameplayScoreObjects;

    public int GetScoreByPieceType(int pieceType)
    {
        // If several entries list the id, the first wins; an unlisted id logs a warning and scores
        // 0.
        GameplayScoreObject scoreObject = gameplayScoreObjects.FirstOrDefault((x) => x.pieceTypeIds.Contains(pieceType));

        if (scoreObject != null)
        {
            return scoreObject.score;
        }
        else
        {
            Debug.LogWarning("GameplayScoreConfig not includes object for this type. TypeId:" + pieceType);
        }
        return 0;
    }
}

[Serializable]
public class GameplayScoreObject
{
    /// <summary>
    /// Not read by the lookup, which matches on pieceTypeIds only.
    /// </summary>
    public PieceType pieceType;
    public int score;
    public List<int> pieceTypeIds;
}
