/*
 * Serializable records for levels and saved progress. GameLevel pairs an id with a JSON asset,
 * SavedLevelData bundles a level id, its definition and a GameData snapshot, and GameData holds
 * counts plus the goal parameters string.
 */
using System;
using UnityEngine;

[Serializable]
public class GameLevel
{
    public int id;
    public TextAsset jsonFile;
}

[Serializable]
public class SavedLevelData
{
    public bool loadLevelWithSavedData;
    public int levelId;
    public GameData gameData;
    public LevelLoader.LevelDefinition levelDefinition;

	public SavedLevelData(int levelId, GameData gameData, LevelLoader.LevelDefinition levelDefinition)
	{
        loadLevelWithSavedData = false;
        this.levelId = levelId;
        this.gameData = gameData;
        this.levelDefinition = levelDefinition;
	}
}

[Serializable]
public class GameData
{
    public int remainingMoveCount;
    public int currentScoreCount;
    public int currentSpiritId;
    public int currentSpiritCount;
    public string levelGoalParameters;
}
