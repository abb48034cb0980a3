/*
 * Holds serializable dialogue data: each speech has a left and a right character setup (Spine
 * skeleton, placement, scale and animation names), the active side, a locale, a key, its text
 * lines and an audio clip, and a ScriptableObject asset keeps the ordered list of speeches. Copy
 * constructors let a new speech start as a copy of the previous one. A static helper starts
 * localization initialization when no locales are loaded, and it can switch the selected locale to
 * the asset's test locale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SpeechCharacterData
{
    public enum FixedAnimNames
    {
        None
    }

    public SpeechCharacterData()
    {
    }

    /// <summary>
    /// Copies the name, skeleton, placement, scale and all three animation names; prevData must not
    /// be null.
    /// </summary>
    public SpeechCharacterData(SpeechCharacterData prevData)
    {
        Name = prevData.Name;
        SkeletonDataAsset = prevData.SkeletonDataAsset;
        PosFromCenter = prevData.PosFromCenter;
        ScaleFactor = prevData.ScaleFactor;

        StartAnimation = prevData.StartAnimation;
        LoopAnimation = prevData.LoopAnimation;
        EndAnimation = prevData.EndAnimation;
    }

    public string Name;
    public Spine.Unity.SkeletonDataAsset SkeletonDataAsset;
    public Vector2 PosFromCenter;
    public float ScaleFactor = 1;

    public string StartAnimation;
    public string LoopAnimation;
    public string EndAnimation;

    /// <summary>
    /// The "-None" entry is always added, so the list is never empty; with no SkeletonDataAsset it
    /// is the only entry. Because a set is used, duplicate animation names appear once.
    /// </summary>
    public string[] Animations()
    {
        var animationNames = new HashSet<string>();
        animationNames.Add($"-{FixedAnimNames.None}");
        animationNames.UnionWith(SkeletonDataAsset?.GetSkeletonData(false).Animations.Select(anim => anim.Name) ?? new HashSet<string>());
        return animationNames.ToArray();
    }

    /// <summary>
    /// Only the skeleton, position and scale are refreshed from the object; the name and the chosen
    /// start, loop and end animations are kept.
    /// </summary>
    public void Update(SpeechCharacterObject speechCharacterObject)
    {
        SkeletonDataAsset = speechCharacterObject.SkeletonDataAsset;
        PosFromCenter = speechCharacterObject.PosFromCenter;
        ScaleFactor = speechCharacterObject.ScaleFactor;
    }
}

[System.Serializable]
public class SpeechData
{
    public enum CharacterPosition
    {
        Left,
        Right
    }

    public SpeechData()
    {
    }

    /// <summary>
    /// Character data is copied through its copy constructor and the text array is cloned, so
    /// editing the new speech leaves the previous one unchanged; the AudioClip is shared.
    /// prevSpeech, both its character data and SpeechText must be non-null, or construction throws.
    /// </summary>
    public SpeechData(SpeechData prevSpeech)
    {
        LeftCharacterData = new SpeechCharacterData(prevSpeech.LeftCharacterData);
        RightCharacterData = new SpeechCharacterData(prevSpeech.RightCharacterData);
        ActiveCharacter = prevSpeech.ActiveCharacter;
        Locale = prevSpeech.Locale;
        Key = prevSpeech.Key;
        SpeechText = prevSpeech.SpeechText.Clone() as string[];
        Audio = prevSpeech.Audio;
    }

    public SpeechCharacterData LeftCharacterData;
    public SpeechCharacterData RightCharacterData;

    public CharacterPosition ActiveCharacter;

    public string Locale;
    public string Key = "";
    public string[] SpeechText;

    public AudioClip Audio;
}

[CreateAssetMenu(fileName = "Dialogue", menuName = "Dialogue/Data", order = 1)]
public class DialogueData : ScriptableObject
{
    public string TestLocale = "en";
    public List<SpeechData> Speeches = new List<SpeechData>();

    public string NameDatabase = "";

    /// <summary>
    /// Lazily fills the serialized NameDatabase with "Dialogue" plus this asset's instance ID the
    /// first time it is read while empty; later reads return the stored value.
    /// </summary>
    private string _nameDatabase
    {
        get
        {
            if (NameDatabase == string.Empty)
            {
                NameDatabase = $"Dialogue{this.GetInstanceID()}";
            }

            return NameDatabase;
        }
    }
}

public class LocalizationHelper
{
    public static void InitLocalization()
    {
        //Если нет доступных локалей, делаем все по новой
        var availableLocales = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.Locales;
        if (availableLocales.Count == 0)
        {
            SetNewLocalizationSettings();
        }
    }

    /// <summary>
    /// Because this is async void, InitLocalization returns before the initialization operation
    /// finishes and callers cannot await it.
    /// </summary>
    private async static void SetNewLocalizationSettings()
    {
        await UnityEngine.Localization.Settings.LocalizationSettings.InitializationOperation.Task;
    }

    /// <summary>
    /// Builds a new Locale from the asset's TestLocale code (for example "en") and makes it the
    /// selected locale.
    /// </summary>
    public static void TestLocalization(DialogueData dialogue)
    {
        UnityEngine.Localization.Settings.LocalizationSettings.Instance.SetSelectedLocale(
            UnityEngine.Localization.Locale.CreateLocale(dialogue.TestLocale));
    }
}
