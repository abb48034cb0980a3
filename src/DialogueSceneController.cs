/*
 * Runs one dialogue scene. It picks the level's dialogue asset, spawns two Spine characters, then
 * shows speeches one at a time. Each speech preloads its localized text, fades it in with a
 * coroutine and fires Start triggers. A first click completes the fade, and a second click fires
 * End triggers and waits for the end animations before advancing. The speech index, the
 * end-animation counter and the waiting count are shared across these callbacks.
 * StartDialogueScene must run first, because it wires the end actions and fills the manager's
 * trigger systems.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TypeReferences;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.EventSystems;
using System;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using AnimationBetweenLevels;
using Helper = AnimationBetweenLevels.Helper;

#pragma warning disable IDE0051 // Удалите неиспользуемый закрытый член

/// <summary>
/// RequireComponent makes Unity add a DialogueSceneManager, so GetComponent in Awake always finds
/// one.
/// </summary>
[RequireComponent(typeof(DialogueSceneManager))]
public class DialogueSceneController : MonoBehaviour
{

    /// <summary>
    /// Dialogue being played; UpdateDialogueByLevel may replace it, and a null value ends the scene
    /// at once.
    /// </summary>
    public DialogueData Dialogue;
    DialogueSceneManager manager;
    
    /// <summary>
    /// The {0:00} format pads the index to two digits, so level 4 gives Dialogue_LV_04.asset.
    /// </summary>
    public const string dialogueAddressableAssetPath = "Assets/Dialog/Dialogue_LV_{0:00}.asset";
    public const string startDialogueAddressableAssetPath = "Assets/Dialog/Start_Dialogue_LV_{0:00}.asset";

    UserData userData
    {
        get { return GlobalPlayerDataProvider.getInstance().globalUserData; }
    }

    /// <summary>
    /// Invoked after the last speech or by the Skip button; StartDialogueScene subscribes
    /// EndedDialogue to it.
    /// </summary>
    System.Action endDialogueAction;
    /// <summary>
    /// Invoked once the text is fully shown, either when the fade finishes or when a click cuts it
    /// short; it reveals the prompt.
    /// </summary>
    System.Action endSpeechAction;

    float textAnimationTimeSec;
    /// <summary>
    /// Index into Dialogue.Speeches, advanced only by EndedSpeech.
    /// </summary>
    int nowSpeechNumber = 0;
    /// <summary>
    /// Counts end animations completed for the current speech; compared against
    /// waitingTriggersCount.
    /// </summary>
    int countCompletedEndAnimation = 0;
    /// <summary>
    /// Number of trigger systems whose End entry plays a real animation, set when the player
    /// advances past fully shown text.
    /// </summary>
    int waitingTriggersCount = 0;
    
    [SerializeField] UnityEvent dialogueEndedEvent;

    private void Awake()
    {
        manager = GetComponent<DialogueSceneManager>();
        // Everything stays hidden until a dialogue actually starts.
        manager.ChangeVisibility(false);

        LocalizationHelper.InitLocalization();
    }

    public void StartDialogueScene(bool withUpdateDialogueByLevel = true)
    {
        Debug.Log("Started dialogue");

        if (withUpdateDialogueByLevel)
        {
            UpdateDialogueByLevel();
        }

        // Null when no asset exists for this level, so EndedDialogue runs without showing
        // anything.
        if (Dialogue == null)
        {
            Debug.Log("End dialogue immediately");
            EndedDialogue();
            return;
        }

        InstantiateCharacters();

        endDialogueAction += EndedDialogue;
        endSpeechAction += CompletedDisplayingText;
        textAnimationTimeSec = DialogueSceneManager.DialoguesSettings.TextAnimationTimeSec;

        // This must run after InstantiateCharacters, because the spawned characters are children
        // of this object and carry the TriggerSystem components collected here.
        manager.TriggerSystemsInScene.AddRange(gameObject.GetComponentsInChildren<TriggerSystem>());
        manager.ChangeVisibility(true);

        InitSpeech(nowSpeechNumber);
    }

    private void UpdateDialogueByLevel()
    {
        string path = string.Empty;
        // Any exception is swallowed, which leaves Dialogue at whatever value it already had; only
        // the null check below reports.
        try
        {
            if (GlobalPlayerDataProvider.getInstance().DialogueMode == DialogueMode.PreLevel) // if we are on first scene
            {
                // With levelIndex 5, pre-level mode loads Start_Dialogue_LV_05, otherwise the path
                // uses index 4 and gives Dialogue_LV_04.
                path = string.Format(startDialogueAddressableAssetPath, userData.levelIndex);
            }
            else
            {
                path = string.Format(dialogueAddressableAssetPath, userData.levelIndex - 1);
            }
            
            // Checking locations first avoids loading a key that has no asset; WaitForCompletion
            // makes both calls block.
            if (Addressables.LoadResourceLocationsAsync(path).WaitForCompletion().Count == 0)
                Dialogue = null;
            else
                Dialogue = Addressables.LoadAssetAsync<DialogueData>(path).WaitForCompletion();
        }
        catch
        {}
        
        if (Dialogue == null)
        {
            Debug.LogError($"No dialogue found with path {path}");
        }
    }

    private void InstantiateCharacters()
    {
        // Both characters come from the same Resources prefab, which must carry a
        // SkeletonAnimation and a TriggerSystem.
        GameObject spineObjPrefab = Resources.Load("SpinePrefabs/SpineObject") as GameObject;

        manager.LeftCharacter = Instantiate(spineObjPrefab, transform).GetComponent<SkeletonAnimation>();
        manager.RightCharacter = Instantiate(spineObjPrefab, transform).GetComponent<SkeletonAnimation>();
    }

    private void InitSpeech(int index)
    {
        Debug.Log("Showing speech #" + index);

        ClearSpeechFields();

        SpeechData speechData = Dialogue.Speeches[index];
        SetCharacterData(manager.LeftCharacter, speechData.LeftCharacterData, SpeechData.CharacterPosition.Left);
        SetCharacterData(manager.RightCharacter, speechData.RightCharacterData, SpeechData.CharacterPosition.Right);

        Vector3 scaleCharacter = Vector3.one;
        
        // A right-side speaker flips the name plate's parent and the name text with x = -1, while
        // a left-side speaker keeps both at 1.
        switch (speechData.ActiveCharacter)
        {
            case SpeechData.CharacterPosition.Left:
                manager.characterNameLocalization.StringReference.TableEntryReference = speechData.LeftCharacterData.Name;
                break;
            case SpeechData.CharacterPosition.Right:
                scaleCharacter.x = -1;
                manager.characterNameLocalization.StringReference.TableEntryReference = speechData.RightCharacterData.Name;
                break;
        }

        manager.CharacterNameField.parent.localScale = scaleCharacter;
        manager.CharacterNameText.transform.localScale = scaleCharacter;

        // The text is looked up only after the name table is preloaded, and the key is read from
        // nowSpeechNumber when the callback runs. If the string is ready, StartPlaySpeech runs at
        // once; otherwise it runs when the operation completes.
        LocalizationSettings.StringDatabase.PreloadTables(Dialogue.NameDatabase).Completed += operation =>
        {

            var locale = LocalizationSettings.SelectedLocale;
            var op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(Dialogue.NameDatabase, Dialogue.Speeches[nowSpeechNumber].Key, locale);
            string localizedString = "";
            Debug.Log("Look for string " + Dialogue.NameDatabase + " : " + Dialogue.Speeches[nowSpeechNumber].Key);

            if (op.IsDone)
            {
                localizedString = op.Result;
                Debug.Log("Found : " + localizedString);
                StartPlaySpeech(speechData, localizedString);
            }
            else
            {
                Debug.Log("Still looking, will call you back");
                op.Completed += str =>
                {
                    localizedString = str.Result;
                    Debug.Log("Told ya, I'd find it");
                    StartPlaySpeech(speechData, localizedString);
                };
            }
        };

    }

    private void StartPlaySpeech(SpeechData speechData, string localizedString)
    {


        // The fade and the buttons get the same string, so a click can finish the fade on this
        // exact text.
        StartCoroutine(ShowAnimationText(manager.SpeechTextField, localizedString, textAnimationTimeSec));
        manager.StartSpeechAudio.clip = speechData.Audio;

        InitUiButtons(manager.SpeechTextField, localizedString);
        PlaySpeech();
    }

    private void EndedSpeech()
    {
        Debug.Log("Twas a good speech");

        // With three speeches, index 2 is the last one, so it invokes endDialogueAction instead of
        // advancing.
        if (nowSpeechNumber < Dialogue.Speeches.Count - 1)
        {
            nowSpeechNumber++;
            InitSpeech(nowSpeechNumber);
        }
        else
        {
            endDialogueAction();
        }
    }

    private void EndedDialogue()
    {
        Debug.Log("Twas a good dialogue");
        // Above 72 the index is clamped to 72 and the level selection scene is requested, without
        // raising dialogueEndedEvent.
        if (userData.levelIndex > 72)
        {
            userData.levelIndex = 72;
            SceneStateMachineObject.Instance.StateMachine.ReceiveEvent(new RequestLoadSceneEvent(SceneName.LevelSelection, SceneName.Undefined));
            
            return;
        }
        dialogueEndedEvent.Invoke();

    }

    private void ClearSpeechFields()
    {
        // The prompt stays hidden until CompletedDisplayingText shows it.
        manager.PromptText.enabled = false;
        countCompletedEndAnimation = 0;
    }

    private List<TriggerSystem> FindTriggerSystemsWithAnimationAndTrigger(List<TriggerSystem> triggerSystems, Helper.FixedTriggerNames triggerName, SpeechCharacterData.FixedAnimNames animationName)
    {
        // Keeps only systems with at least one entry whose trigger and animation both match the
        // dash-prefixed enum names, for example -Start and -None.
        List<TriggerSystem> triggerSystemsWithAnimationAndTrigger = triggerSystems
            .Where(triggerSystem => triggerSystem.TriggerList
            .FirstOrDefault(triggerAnimation => 
                triggerAnimation.StartAnimationTrigger == $"-{triggerName}" &&
                triggerAnimation.AnimationName == $"-{animationName}"
                ) != null
            )
            .ToList();

        return triggerSystemsWithAnimationAndTrigger;
    }

    private void PlaySpeech()
    {
        // Characters whose start animation is -None have nothing to play, so they are sent
        // straight to Loop before Start goes to every system.
        FindTriggerSystemsWithAnimationAndTrigger(
            manager.TriggerSystemsInScene, 
            Helper.FixedTriggerNames.Start, 
            SpeechCharacterData.FixedAnimNames.None)
                .ForEach(triggerSystem => triggerSystem.SetTrigger($"-{Helper.FixedTriggerNames.Loop}")
                );

        manager.TriggerSystemsInScene.SetTriggers($"-{Helper.FixedTriggerNames.Start}");

        if (DialogueSceneManager.DialoguesSettings.SoundsIsActive)
        {
            manager.StartSpeechAudio.Play();
        }
    }

    private void InitUiButtons(TextMeshProUGUI speechTextField, string speechText)
    {
        // Listeners are added for each speech and removed in ClearAllUiButtons when the speech
        // advances, so the buttons act on the current speech's text.
        manager.SkipButton.onClick.AddListener(
            () => endDialogueAction()
        );

        manager.NextButton.onClick.AddListener(
            () => SkipTextAnimation(speechTextField, speechText)
        );

        SpeechTextFieldClickAddListener(speechTextField, speechText);
    }

    private void ClearAllUiButtons()
    {
        manager.SkipButton.onClick.RemoveAllListeners();
        manager.NextButton.onClick.RemoveAllListeners();
        manager.SpeechTextField.GetComponent<EventTrigger>()?.triggers.Clear();
    }

    private void SpeechTextFieldClickAddListener(TextMeshProUGUI speechTextField, string speechText)
    {
        var eventTrigger = manager.SpeechTextEventTrigger;

        // Removing every entry first leaves a single click handler, bound to the current text.
        eventTrigger.triggers.RemoveAll(entry => true);

        var entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(
            (eventData) => 
            { 
                SkipTextAnimation(speechTextField, speechText);
            });
        eventTrigger.triggers.Add(entry);
    }

    private void SkipTextAnimation(TextMeshProUGUI speechTextField, string speechText)
    {
        // Проверяет: полностью проявился текст или ещё нет {)
        Debug.Log("Duh, who reads this " + speechTextField.color.a);

        // Alpha below 1 means the fade is still running, so this click stops it and shows the full
        // text; a click on fully shown text ends the speech instead.
        if (speechTextField.color.a != 1)
        {
            StopAllCoroutines();
            speechTextField.color = speechTextField.color.SetAlpha(1);
            
            endSpeechAction();
        }
        else
        {
            ClearAllUiButtons();

            // Systems whose End entry maps to -None have no end animation and are not waited for;
            // if none remain, the speech ends at once.
            var waitingTriggerSystems = manager.TriggerSystemsInScene.Where(
                triggerSystem =>
                    triggerSystem.TriggerList.FirstOrDefault(
                        triggerAnimation => triggerAnimation.StartAnimationTrigger == $"-{Helper.FixedTriggerNames.End}" && triggerAnimation.AnimationName != $"-{SpeechCharacterData.FixedAnimNames.None}"
                    ) != null
            ).ToList();
            waitingTriggersCount = waitingTriggerSystems.Count;

            Debug.Log("Set waiting " + waitingTriggersCount);

            if (waitingTriggersCount != 0)
            {
                manager.TriggerSystemsInScene.SetTriggers($"-{Helper.FixedTriggerNames.End}");

                // Only the systems that play an end animation are waited for.
                waitingTriggerSystems.ForEach(triggerSystem =>
                    triggerSystem.AnimationState.Complete += CompletedEndAnimation
                );
            }
            else
            {
                EndedSpeech();
            }
        }
    }

    private void CompletedDisplayingText()
    {
        Debug.Log("U readin or nut?");
        manager.PromptText.enabled = true;
    }

    private void CompletedEndAnimation(Spine.TrackEntry trackEntry)
    {
        Debug.Log("End animation completa");
        Debug.Log(countCompletedEndAnimation + " / " + waitingTriggersCount);
        // Only a completed end animation counts, not a start or another animation that completes
        // meanwhile.
        if (!trackEntry.Loop && manager.TriggerSystemsInScene.Any(triggerSystem => triggerSystem.TriggerList.Any(triggerAnimation =>
                triggerAnimation.StartAnimationTrigger == $"-{Helper.FixedTriggerNames.End}" && triggerAnimation.AnimationName == trackEntry.Animation?.Name)))
        {
            // With two waiting characters, the second non-looping End completion unsubscribes
            // every system and calls EndedSpeech.
            countCompletedEndAnimation++;
            if (countCompletedEndAnimation == waitingTriggersCount)
            {
                // The next speech's animations must not count as this speech's end.
                manager.TriggerSystemsInScene.ForEach(triggerSystem =>
                    triggerSystem.AnimationState.Complete -= CompletedEndAnimation
                );
                EndedSpeech();
            }
        }
    }

    /// <summary>
    /// Fades alpha linearly from 0 to 1. With 0.5 s at 60 fps, i grows by about 0.0167 per frame
    /// and alpha reaches about 0.97 before it is set to 1. With a time of 0 the loop is skipped and
    /// the text appears at once. endSpeechAction fires in both cases.
    /// </summary>
    private IEnumerator ShowAnimationText(TextMeshProUGUI speechTextField, string speechText, float animationTimeSec)
    {
        speechTextField.color = speechTextField.color.SetAlpha(0);
        speechTextField.text = speechText;

        for (float i = 0; i < animationTimeSec; i += Time.deltaTime)
        {
            yield return new WaitForEndOfFrame();

            speechTextField.color = speechTextField.color.SetAlpha(i / animationTimeSec);
        }

        speechTextField.color = speechTextField.color.SetAlpha(1);
        endSpeechAction();
    }

    private void SetCharacterData(SkeletonAnimation skeletonAnimationField, SpeechCharacterData characterData, SpeechData.CharacterPosition position)
    {
        // Passes the shared character entry with the same name, or null when none matches, to
        // characterData.Update before the skeleton assets are compared.
        characterData.Update(SpeechCharacterObjects.FindObjectByName(characterData.Name));

        // Skeleton, position and scale are reset only when the asset changes. A right-side
        // character mirrors on x, so PosFromCenter (2, 1) with ScaleFactor 1.5 becomes position
        // (-2, 1) and x scale -1.5.
        if (skeletonAnimationField.skeletonDataAsset != characterData.SkeletonDataAsset)
        {
            ReloadSkeletonDataAsset(skeletonAnimationField, characterData);
            skeletonAnimationField.name = characterData.Name;

            float revertMult = position == SpeechData.CharacterPosition.Right ? -1 : 1;

            Vector2 newPos = characterData.PosFromCenter;
            newPos.x *= revertMult;
            skeletonAnimationField.transform.localPosition = newPos;

            Vector3 newScale = new Vector2(characterData.ScaleFactor, characterData.ScaleFactor);
            newScale.x *= revertMult;
            skeletonAnimationField.transform.localScale = newScale;
        }

        // The trigger list is rebuilt for every speech, even when the skeleton is unchanged, so
        // the animation names follow the current speech data.
        skeletonAnimationField.GetComponent<TriggerSystem>().TriggerList = CharacterListTriggerAnimation(characterData);
    }

    private bool ReloadSkeletonDataAsset(SkeletonAnimation skeletonAnimationField, SpeechCharacterData characterData)
    {
        try
        {
            skeletonAnimationField.skeletonDataAsset = characterData.SkeletonDataAsset;
            skeletonAnimationField.Initialize(true, false);
            skeletonAnimationField.AnimationName = characterData.StartAnimation;

            // Reinitialising creates a new AnimationState, so the trigger system is rebound to it
            // and its Complete handler is attached again; any exception returns false.
            TriggerSystem triggerSystem = skeletonAnimationField.GetComponent<TriggerSystem>();
            triggerSystem.AnimationState = skeletonAnimationField.AnimationState;
            triggerSystem.AnimationState.Complete += triggerSystem.AnimationState_Complete;

            return true;
        }
        catch
        {
            return false;
        }
    }

    private List<TriggerAnimation> CharacterListTriggerAnimation(SpeechCharacterData characterData)
    {
        List<TriggerAnimation> characterTriggerList = new List<TriggerAnimation>();

        // Start plays once on -Start and carries -Loop as its completion trigger, Loop repeats on
        // -Loop, and End plays once on -End; CompletedEndAnimation counts only non-looping
        // completions.
        TriggerAnimation startTriggerAnimation = new TriggerAnimation(characterData.StartAnimation, false, $"-{Helper.FixedTriggerNames.Start}", 0, TriggerAnimation.AnimationCompletedTriggerType.Local, $"-{Helper.FixedTriggerNames.Loop}");
        TriggerAnimation loopTriggerAnimation = new TriggerAnimation(characterData.LoopAnimation, true, $"-{Helper.FixedTriggerNames.Loop}", 0, TriggerAnimation.AnimationCompletedTriggerType.None, null);
        TriggerAnimation endTriggerAnimation = new TriggerAnimation(characterData.EndAnimation, false, $"-{Helper.FixedTriggerNames.End}", 0, TriggerAnimation.AnimationCompletedTriggerType.None, null);

        characterTriggerList.Add(startTriggerAnimation);
        characterTriggerList.Add(loopTriggerAnimation);
        characterTriggerList.Add(endTriggerAnimation);

        return characterTriggerList;
    }
}
