/*
 * Switches between fullscreen and windowed resolutions for the fullscreen setting, capping
 * resolution at 1920 wide. SetActive picks the fullscreen or windowed static method, and these are
 * also called directly by other code.
 */
using UnityEngine;

public class FullScreenController : DefaultGameSetting<FullScreenController>
{
    private static int titleHeight = 30;
    private static int taskBarHeight = 40;
    private static Vector2 maxResolution = new Vector2(1920, 1080);

    /// <summary>
    /// Width is the monitor width capped at 1920.
    /// </summary>
    private static int ScreenWidth => (int) Mathf.Min(Screen.currentResolution.width, maxResolution.x);
    /// <summary>
    /// Height is capped at 1920 divided by the monitor ratio; for 2560x1440 (ratio ≈1.78) this
    /// gives min(1440, 1080) = 1080.
    /// </summary>
    private static int ScreenHeight => (int) Mathf.Min(Screen.currentResolution.height, maxResolution.x / ScreenRatio);
    private static float ScreenRatio => ((float) Screen.currentResolution.width / Screen.currentResolution.height);

    /// <summary>
    /// Applies the stored fullscreen setting once when the runtime loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    protected new static void OnRuntimeMethodLoad()
    {
        DefaultGameSetting<FullScreenController>.OnRuntimeMethodLoad();
    }

    public override bool SettingBoolean
    {
        get => gameSettings.isFullscreen;
        set => gameSettings.isFullscreen = value;
    }

    public override void SetActive(bool isActive)
    {
        if (isActive)
        {
            ForceFullscreenResolution();
        }
        else
        {
            SetWindowedResolution();
        }
    }

    /// <summary>
    /// Changes only the mode and leaves the resolution as it is.
    /// </summary>
    public static void SetFullscreenResolution()
    {
        Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
    }

    public static void ForceFullscreenResolution()
    {
        Debug.Log("Full " + ScreenWidth + " " + ScreenHeight);
        Screen.SetResolution(ScreenWidth, ScreenHeight, FullScreenMode.FullScreenWindow);
    }

    public static void SetWindowedResolution()
    {
        // Subtracts 70 pixels for title bar and taskbar; from 1080 this gives 1010 high and about
        // 1795 wide at ratio 1.78.
        int height = ScreenHeight - titleHeight - taskBarHeight;
        int width = (int) (height * ScreenRatio);
        Debug.Log("Windowed " + width + " " + height);
        Screen.SetResolution(width, height, FullScreenMode.Windowed);
    }
}
