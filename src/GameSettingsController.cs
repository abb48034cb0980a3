/*
 * Binds the settings screen's music and sound sliders and its fullscreen and cursor toggles to the
 * global current user's game settings. On Awake each control is set from the stored values and
 * then given a listener that pushes changes to the music player, sound player or
 * DefaultGameSetting flags. A static helper re-applies all four settings at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsController : MonoBehaviour
{
    [SerializeField]
    private Slider musicSlider;
    [SerializeField]
    private Slider soundSlider;
    
    [SerializeField]
    private Toggle fullscreenToggle;
    [SerializeField]
    private Toggle systemCursorToggle;


    /// <summary>
    /// Re-applies fullscreen, cursor mode and both volumes from stored state;
    /// PlayerSettingsController calls it after switching the current user.
    /// </summary>
    public static void SetCurrentGameSettings()
    {
        DefaultGameSetting<FullScreenController>.ForceUpdateActiveState();
        DefaultGameSetting<CursorModeController>.ForceUpdateActiveState();
        MusicPlayerController.ForceUpdateVolume();
        SoundsPlayerController.ForceUpdateVolume();
    }

    /// <summary>
    /// Both properties re-read the global provider on each access, so they always reflect whichever
    /// user is current at that moment.
    /// </summary>
    private GameSettingsData gameSettings => userData.gameSettingsData;
    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    void Awake()
    {
        // Values are assigned before listeners are added, so setting the initial values does not
        // trigger the handlers.
        InitSliders();
        InitToggles();
    }

    void InitSliders()
    {
        musicSlider.value = gameSettings.musicVolume;
        musicSlider.onValueChanged.AddListener(UpdateMusicVolume);

        soundSlider.value = gameSettings.soundVolume;
        soundSlider.onValueChanged.AddListener(UpdateSoundVolume);
    }

    private void InitToggles()
    {
        fullscreenToggle.isOn = gameSettings.isFullscreen;
        fullscreenToggle.onValueChanged.AddListener((isActive) => DefaultGameSetting<FullScreenController>.IsActive = isActive);

        // The toggle is the inverse of isCustomCursor: on means the system cursor, so the
        // custom-cursor flag is set to its negation.
        systemCursorToggle.isOn = !gameSettings.isCustomCursor;
        systemCursorToggle.onValueChanged.AddListener((isActive) => DefaultGameSetting<CursorModeController>.IsActive = !isActive);

    }

    private void UpdateMusicVolume(float newValue)
    {
        MusicPlayerController.Instance.SetVolume(musicSlider.value);
    }

    private void UpdateSoundVolume(float newValue)
    {
        SoundsPlayerController.Instance.SetVolume(soundSlider.value);
    }

    /// <summary>
    /// Saves the global current user's data record.
    /// </summary>
    public void UpdateCurrentUserData()
    {
        userData.Save();
    }
}
