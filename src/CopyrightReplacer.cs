using TMPro;
using UnityEngine;
using UnityEngine.Localization.Events;
/// <summary>
/// This is a workaround.
/// The copyright string should be selectable in the corresponding locale file.
/// However, that is currently not possible in the Unity localization plugin.
/// Therefore, the copyright text is read from the config file.
/// If it is found there, it is used.
/// Otherwise, the localized string is used.
/// </summary>
public class CopyrightReplacer : MonoBehaviour
{
    public void OnLocalizationChanged(string locString)
    {
        var copyrightReader = FindObjectOfType<CopyrightReader>();
        if (copyrightReader != null && !string.IsNullOrEmpty(copyrightReader.CopyrightString))
        {
            label.text = copyrightReader.CopyrightString;
            return;
        }
        label.text = locString;
    }
    public TextMeshProUGUI label;
}
