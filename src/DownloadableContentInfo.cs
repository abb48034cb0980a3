/*
 * Base for a downloadable item. It builds a file path under the user's Documents folder from the
 * subclass's name and extension. On request it downloads the item unless the file already exists,
 * then shows a popup with the path. Subclasses override Download and call the base first, so the
 * folder exists before they write.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class DownloadableContentInfo : MonoBehaviour
{
    protected abstract string Name { get; }
    /// <summary>
    /// Checked against the disk on every access.
    /// </summary>
    public bool IsDownloaded => File.Exists(SavePath);
    protected abstract string Extension { get; }
    private string SaveFolderPath => Path.Combine(MyDocPath, Path.Combine("The_Snow_Fable_Mystery_of_the_Flame", "CE"));
    /// <summary>
    /// Example: name Theme and extension mp3 give the fixed Documents subfolder plus Theme.mp3.
    /// </summary>
    public string SavePath => Path.Combine(SaveFolderPath, $"{Name}.{Extension}");
    private string MyDocPath => System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

    [SerializeField]
    protected TextMeshProUGUI titleText;
    [SerializeField]
    private Button downloadButton;
    [SerializeField]
    private PopupDownloadInfoWindowController popupDownloadInfoWindowPrefab;

    protected virtual void InitButtons()
    {
        downloadButton.onClick.AddListener(TryDownload);
    }

    protected void DisableDownloadButton()
    {
        downloadButton.enabled = false;
        downloadButton.image.color = downloadButton.image.color.SetAlpha(0.5f);
    }

    public void TryDownload()
    {
        // The popup is shown whether or not a download happened.
        if (!IsDownloaded)
        {
            Download();
        }
        ShowPopupDownloadInfoWindow();
    }

    public void ShowPopupDownloadInfoWindow()
    {
        Instantiate(popupDownloadInfoWindowPrefab).Init(this);
    }

    protected virtual void Download()
    {
        if (!Directory.Exists(SaveFolderPath))
        {
            Directory.CreateDirectory(SaveFolderPath);
        }
    }
}
