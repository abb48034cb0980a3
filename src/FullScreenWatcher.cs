/*
 * Keeps the window mode and the fullscreen setting in step for the whole session. On Awake it
 * records the current fullscreen state, writes it to the user settings and reapplies the matching
 * resolution. Alt+Enter flips the mode through the same path. A raw keyboard hook, active between
 * OnEnable and OnDisable, reacts to Win+X.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityRawInput;

public class FullScreenWatcher : MonoBehaviour
{
    private bool fullscreen;
    private const int SW_HIDE = 6;

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);


    void Awake()
    {
        fullscreen = Screen.fullScreen;
        OnFullScreenChanged();
        // Keeps this watcher alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightAlt))
        {
            // Right Alt logs screen heights and the current mode as errors for diagnosis.
            Debug.LogError(Screen.height);
            Debug.LogError(Screen.currentResolution.height);
            Debug.LogError(fullscreen ? "FULLSCREEN" : "WINDOW");
        }
        if ((Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Return)) || (Input.GetKey(KeyCode.RightAlt) && Input.GetKeyDown(KeyCode.Return)))
        {
            // Toggles from Unity's actual fullscreen state, not from the cached field.
            fullscreen = !Screen.fullScreen;
            OnFullScreenChanged();
        }
    }

    private void OnRawKeyPressed(RawKey key)
    {
        if (key == RawKey.X)
        {
            if (RawKeyInput.IsKeyDown(RawKey.LeftWindows) || RawKeyInput.IsKeyDown(RawKey.RightWindows))
            {
                // With either Windows key held, passes the active window to ShowWindow with the
                // SW_HIDE value.
                ShowWindow(GetActiveWindow(), SW_HIDE);
            }
        }
    }

    void OnFullScreenChanged()
    {
        UpdateFullscreenSetting();
        
        if (fullscreen == false)
        {
            FullScreenController.SetWindowedResolution();
        }
        else
        {
            FullScreenController.ForceFullscreenResolution();
        }
    }

    private void UpdateFullscreenSetting()
    {
        UserData userData = GlobalPlayerDataProvider.getInstance().globalUserData;
        if (userData != null)
        {
            // Updates the setting in memory only; nothing is saved here.
            userData.gameSettingsData.isFullscreen = fullscreen;
        }
    }

    private void OnEnable()
    {
        // Subscribe and start here, and unsubscribe and stop in OnDisable, so the hook runs only
        // while this component is enabled.
        RawKeyInput.OnKeyDown += OnRawKeyPressed;
        RawKeyInput.Start(true);
    }

    private void OnDisable()
    {
        RawKeyInput.OnKeyDown -= OnRawKeyPressed;
        RawKeyInput.Stop();
    }
}
