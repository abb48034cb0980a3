using UnityEngine;
using System.IO;

/// <summary>
/// responsible for reading the copyright text from config.
/// </summary>
public class CopyrightReader : MonoBehaviour
{
    private string assetPath => Application.streamingAssetsPath + "/config.json";
    private string copyrightString;

    public string CopyrightString => copyrightString;
    private void Awake()
    {
        // Keeping it alive lets later scenes reach it through FindObjectOfType.
        DontDestroyOnLoad(this);
        LoadCopyright();
    }

    private void LoadCopyright()
    {
        try
        {
            var jsonText = File.ReadAllText(assetPath);
            var localizationConfig = JsonUtility.FromJson<LocalizationConfig>(jsonText);
            copyrightString = localizationConfig.copyright;
        }
        catch (System.Exception)
        {
        }

    }
}
