/*
 * One wallpaper entry. It shows a thumbnail with a logo overlay and can open it fullscreen. On
 * download, a WallpaperGenerator renders the image and its logo into a JPG at the save path. Init
 * must run before the buttons are used, since it supplies the canvas manager and the generator
 * they call.
 */
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

public class WallpaperContentInfo : DownloadableContentInfo
{
    protected override string Name => titleText.text;
    protected override string Extension => $"{FileExtensions.jpg}";

    [SerializeField]
    private Image imageIcon;
    [SerializeField]
    private RectTransform logoRoot;
    [SerializeField]
    private Button fullscreenButton;

    private Vector2 logoPosition;
    private FullscreenImageCanvasManager fullscreenImageCanvasManager;
    private WallpaperGenerator wallpaperGenerator;

    public void Init(WallpaperData wallpaperData, FullscreenImageCanvasManager fullscreenImageCanvasManager,
        WallpaperGenerator wallpaperGenerator)
    {
        this.fullscreenImageCanvasManager = fullscreenImageCanvasManager;
        this.wallpaperGenerator = wallpaperGenerator;
        titleText.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>().StringReference.TableEntryReference =
            wallpaperData.titleKey;
        imageIcon.sprite = wallpaperData.sprite;
        logoPosition = wallpaperData.logoPosition;
        // Component-wise scaling keeps the logo in place on a scaled thumbnail: position (100, 50)
        // at scale 0.25 gives (25, 12.5).
        logoRoot.anchoredPosition = logoPosition * (Vector2)logoRoot.localScale;
        InitButtons();
    }

    protected override void InitButtons()
    {
        base.InitButtons();
        fullscreenButton.onClick.AddListener(ShowFullscreen);
    }

    private void ShowFullscreen()
    {
        // Passes the unscaled position, matching the full-size canvas.
        fullscreenImageCanvasManager.ShowImage(imageIcon.sprite, logoPosition);
    }

    protected override void Download()
    {
        // Creates the folder before the generator writes into it.
        base.Download();
        wallpaperGenerator.SaveWallpaper(imageIcon.sprite, logoPosition, SavePath, null);
    }
}
