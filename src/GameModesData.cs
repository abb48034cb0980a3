/*
 * A serializable set of unlocked game modes stored as an array. AddMode grows the array by one to
 * append a mode, and for a mode already present it logs a warning and adds nothing.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameModesData
{
    public UserData.GameType[] unlockedModes;

    public GameModesData(params UserData.GameType[] defGameTypes)
    {
        unlockedModes = defGameTypes;
    }

    public void AddMode(UserData.GameType mode)
    {
        if (unlockedModes.Contains(mode))
        {
            Debug.LogWarning( $"This mode '{mode}' already unlock");
            return;
        }

        Array.Resize(ref unlockedModes, unlockedModes.Length + 1);
        unlockedModes[unlockedModes.GetUpperBound(0)] = mode;
    }
}
