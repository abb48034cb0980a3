/*
 * Renders a sprite with a logo overlay through a dedicated camera and saves the result as a JPG.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class WallpaperGenerator : MonoBehaviour
{
    [SerializeField]
    private Camera wallpaperCamera;
    [SerializeField]
    private RenderTexture outputTexture;
    [SerializeField]
    private RectTransform logoRoot;
    [SerializeField]
    private Image image;

    public void SaveWallpaper(Sprite sprite, Vector2 logoPosition, string savePath, System.Action callback)
    {
        var currentRT = RenderTexture.active;
        image.sprite = sprite;
        logoRoot.anchoredPosition = logoPosition;
        wallpaperCamera.gameObject.SetActive(true);
        // ReadPixels copies from the active RenderTexture, so the camera's target is made active
        // for the read and the previous one restored afterward.
        RenderTexture.active = wallpaperCamera.targetTexture;

        wallpaperCamera.Render();
        var texture = new Texture2D(wallpaperCamera.targetTexture.width, wallpaperCamera.targetTexture.height);
        texture.ReadPixels(new Rect(0, 0, wallpaperCamera.targetTexture.width, wallpaperCamera.targetTexture.height), 0, 0);
        texture.Apply();
        RenderTexture.active = currentRT;
        File.WriteAllBytes(savePath, texture.EncodeToJPG());
        // The temporary texture is destroyed after encoding.
        Destroy(texture);

        // Runs after the file is written; a null callback is skipped.
        callback?.Invoke();
    }
}
