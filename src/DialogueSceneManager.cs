/*
 * Holds the scene references that DialogueSceneController drives: the two spawned Spine
 * characters, the text field, the buttons, the name plate and the audio source. ChangeVisibility
 * shows or hides all of them together, including every collected trigger system, and skips
 * references that are null. DialoguesSettings reloads the settings asset from Resources on every
 * access.
 */
using Spine.Unity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Components;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using AnimationBetweenLevels;

#pragma warning disable IDE0051 // Удалите неиспользуемый закрытый член

public class DialogueSceneManager : MonoBehaviour
{

    [HideInInspector] public SkeletonAnimation LeftCharacter;
    [HideInInspector] public SkeletonAnimation RightCharacter;

    public EventTrigger SpeechTextEventTrigger;
    public TextMeshProUGUI SpeechTextField;

    public TextMeshProUGUI PromptText;
    public Button SkipButton;
    public Button NextButton;

    public static DialoguesSettings DialoguesSettings
    {
        get { return (Resources.Load("DialogueSystem/DialoguesSettings") as DialoguesSettings); }
    }

    public Transform CharacterNameField;
    public TextMeshProUGUI CharacterNameText;
    public LocalizeStringEvent characterNameLocalization;

    public AudioSource StartSpeechAudio;

    public void ChangeVisibility(bool value)
    {
        LeftCharacter?.gameObject.SetActive(value);
        RightCharacter?.gameObject.SetActive(value);
        SpeechTextField?.transform.parent.gameObject.SetActive(value);
        SkipButton?.gameObject.SetActive(value);
        NextButton?.gameObject.SetActive(value);
        CharacterNameField?.gameObject.SetActive(value);
        
        foreach (var triggerSystem in TriggerSystemsInScene )
        {
            triggerSystem?.gameObject.SetActive(value); 
        }
    }

    /// <summary>
    /// Filled by DialogueSceneController when a dialogue starts; ChangeVisibility toggles whatever
    /// the list holds at call time.
    /// </summary>
    public List<TriggerSystem> TriggerSystemsInScene = new List<TriggerSystem>();
}
