/*
 * Maps a level id to its music playlist entry. GetEntryForLevel scans entries in order, so the
 * first entry wins when ids repeat, and it returns defaultEntry when none matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

[CreateAssetMenu(menuName = "ScriptableObjects/Configs/LevelPlaylistConfig", fileName = "LevelPlaylistConfig", order = 1)]
public class LevelPlaylistConfig : ScriptableObject
{
    public List<LevelPlaylistEntry> entries;
    public LevelPlaylistEntry defaultEntry;
    
    static string assetPath = "Assets/Sounds/Music/gameplay0{0}.ogg";
    
    public LevelPlaylistEntry GetEntryForLevel(int id)
    {
        foreach(LevelPlaylistEntry entry in entries)
        {
            if (entry.levelId == id)
            {
                return entry;
            }
        }

        return defaultEntry;
    }
}
