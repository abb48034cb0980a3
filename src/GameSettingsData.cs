/*
 * Serializable player settings whose defaults are fullscreen, custom cursor and full volume.
 */
using System;

[Serializable]
public class GameSettingsData
{
    public bool isFullscreen = true;
    public bool isCustomCursor = true;

    public float musicVolume = 1f;
    public float soundVolume = 1f;
}
