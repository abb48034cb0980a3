/*
 * Shows the save path of a downloadable item in a text field.
 */
using TMPro;
using UnityEngine;

public class DownloadInfoWindow : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI pathText;

    public void Init(DownloadableContentInfo downloadableContentInfo)
    {
        pathText.text = downloadableContentInfo.SavePath;
    }
}
