/*
 * Holds one level's playlist. The constructor names the entry after the level id, so 3 gives "3",
 * and loads each track path through Addressables synchronously, keeping the order of the paths.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

[System.Serializable]
public class LevelPlaylistEntry
{
    [HideInInspector] public string name;
    public int levelId;
    public List<AudioClip> tracks;
    public bool shuffle;

    public LevelPlaylistEntry(int levelId, string[] trackPaths, bool shuffle)
    {
        this.name = levelId.ToString();
        this.levelId = levelId;
        
        this.tracks = new List<AudioClip>();
        
        foreach (var trackPath in trackPaths)
        {
            this.tracks.Add(Addressables.LoadAssetAsync<AudioClip>(trackPath).WaitForCompletion());
        }
        
        this.shuffle = shuffle;
    }
}
