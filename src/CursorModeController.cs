/*
 * Applies the custom cursor setting: when active it sets the cursor to a texture loaded through
 * Addressables, otherwise it restores the default cursor. The stored on/off value is read and
 * written through the shared game settings, and the base class applies it once at runtime load.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class CursorModeController : DefaultGameSetting<CursorModeController>
{
    public const string CURSOR_TEXTURE_PATH = "cursor.png";
    
    private CursorMode cursorMode = CursorMode.ForceSoftware;
    private Vector2 hotSpot = Vector2.zero;
    
    private Texture2D cursorTexture;

    /// <summary>
    /// Unity calls this on load; it hides the base method and forwards to it, which applies the
    /// stored cursor setting.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    protected new static void OnRuntimeMethodLoad()
    {
        DefaultGameSetting<CursorModeController>.OnRuntimeMethodLoad();
    }

    public Texture2D CursorTexture
    {
        get
        {
            if (cursorTexture == null)
            {
                // Blocks until the texture loads, then caches it so later reads skip the load.
                cursorTexture = Addressables.LoadAssetAsync<Texture2D>(CURSOR_TEXTURE_PATH).WaitForCompletion();
            }
            return cursorTexture;
        }
    }

    public override bool SettingBoolean
    {
        get => gameSettings.isCustomCursor;
        set => gameSettings.isCustomCursor = value;
    }

    public override void SetActive(bool isActive)
    {
        if (isActive)
        {
            Cursor.SetCursor(CursorTexture, hotSpot, cursorMode);
        }
        else
        {
            // A null texture makes Unity fall back to the system default cursor.
            Cursor.SetCursor(null, Vector2.zero, cursorMode);
        }
    }
}
