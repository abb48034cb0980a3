/*
 * Asset holding a level number override, a saved-data flag, a game mode and a multi-line report
 * JSON text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDebugConfig", menuName = "ScriptableObjects/Configs/LevelDebugConfig", order = 1)]
public class LevelDebugConfig : ScriptableObject
{
    public int overrideLevel;
    public bool loadSavedData;
    public UserData.GameType gameMode;
    
    [TextArea(15, 20)]
    public string reportDataJson;
}
