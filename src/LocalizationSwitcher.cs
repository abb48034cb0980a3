/*
 * In Awake, reads the language code from StreamingAssets/config.json, lower-cases it into a
 * LocaleIdentifier and selects the matching available locale. The object persists across scenes,
 * and any exception on the way is swallowed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

/// <summary>
/// responsible for reading language from config.
/// Languages https://cloud.google.com/translate/docs/languages for full list
/// </summary>
public class LocalizationSwitcher : MonoBehaviour
{
    private string assetPath => Application.streamingAssetsPath + "/config.json";

    private void Awake()
    {
        DontDestroyOnLoad(this);
        LoadLocale();
    }

    private void LoadLocale()
    {
        try
        {
            var jsonText = File.ReadAllText(assetPath);
            var localizationConfig = JsonUtility.FromJson<LocalizationConfig>(jsonText);
            var locale = new LocaleIdentifier(localizationConfig.language.ToLower());
            Debug.Log(locale);
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(locale);
        }
        catch (System.Exception)
        {
        }

    }
}
[System.Serializable]
public class LocalizationConfig
{
    public string language;
    public string copyright;
}
