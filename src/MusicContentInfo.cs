/*
 * One music preview entry. It plays an Addressables audio clip through a shared AudioSource with a
 * progress fill, and pauses the music player while it plays. On download it saves the item's
 * bundled bytes to disk. Play and pause buttons swap visibility; isPlaying is toggled by
 * PlayPauseClip and cleared by ForceStop or when PlayClip ends. The loaded clip is kept for reuse
 * and released on destroy.
 */
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

public class MusicContentInfo : DownloadableContentInfo
{
    /// <summary>
    /// The file name is the displayed, localized title text, so it follows the current language.
    /// </summary>
    protected override string Name => titleText.text;
    protected override string Extension => $"{FileExtensions.mp3}";

    [SerializeField]
    private Image fillableImage;
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button pauseButton;

    private AudioClip audioClip;
    private string audioClipPath;

    private bool isPlaying;
    private TextAsset downloadData;
    private bool isMuted;
    private AudioSource audioSource;

    public void Init(MusicContentData musicContentData, AudioSource audioSource, UnityAction playAction)
    {
        // Setting the entry key lets the localization component fill in the title text.
        titleText.GetComponent<LocalizeStringEvent>().StringReference.TableEntryReference = musicContentData.titleKey;
        downloadData = musicContentData.download;
        audioClipPath = musicContentData.clipPath;
        this.audioSource = audioSource;
        UpdateSlider(0);
        InitButtons();

        // The panel's action force-stops every entry, this one included, so isPlaying is false
        // before PlayPauseClip starts playback here.
        UnityAction onPlayAction = () =>
        {
            playAction.Invoke();
            PlayPauseClip(audioSource);
        };
        playButton.onClick.AddListener(onPlayAction);
        pauseButton.onClick.AddListener(() =>
        {
            PlayPauseClip(audioSource);
        });
    }

    /// <summary>
    /// Leaving the page stops a playing preview and resets playback state and the progress fill.
    /// </summary>
    private void OnDisable()
    {
        ForceStop();
    }

    private void OnDestroy()
    {
        if (audioClip != null)
            Addressables.Release(audioClip);
    }

    public void ForceStop()
    {
        if (isPlaying)
        {
            // Resumes the music player that PlayClip paused.
            MusicPlayerController.Instance.SetPause(false);
            audioSource.Stop();
        }
        // Stops PlayClip even while it is still loading the clip.
        StopAllCoroutines();
        isPlaying = false;
        UpdateSlider(0);
        SetActivePlayButton(true);
    }

    private void PlayPauseClip(AudioSource audioSource)
    {
        if (!isPlaying)
        {
            SetActivePlayButton(false);
            StartCoroutine(PlayClip(audioSource));
        }
        else
        {
            SetActivePlayButton(true);
            MusicPlayerController.Instance.SetPause(false);
            audioSource.Stop();
            UpdateSlider(0);
            StopAllCoroutines();
        }
        // Flipped after the branch, so starting sets it true and stopping sets it false.
        isPlaying = !isPlaying;
    }

    private void SetActivePlayButton(bool value)
    {
        playButton.gameObject.SetActive(value);
        pauseButton.gameObject.SetActive(!value);
    }

    private IEnumerator PlayClip(AudioSource audioSource)
    {
        // Pauses the music player before the clip loads.
        MusicPlayerController.Instance.SetPause(true);
        // The clip is loaded once and reused on later plays.
        if (audioClip == null)
        {
            var loadHandle = Addressables.LoadAssetAsync<AudioClip>(audioClipPath);
            yield return loadHandle;
            audioClip = loadHandle.Result;
        }
        
        audioSource.clip = audioClip;
        audioSource.Play();
        while (audioSource.isPlaying)
        {
            // Volume is reapplied each frame so losing focus silences the preview; otherwise it
            // plays at the player's music volume.
            audioSource.volume = isMuted ? 0 : GlobalPlayerDataProvider.getInstance().globalUserData.gameSettingsData.musicVolume;
            yield return new WaitForEndOfFrame();
            // The fill is elapsed time over clip length; for example, 30 s into a 120 s clip gives
            // 0.25.
            UpdateSlider(audioSource.time / audioSource.clip.length);
        }
        // Reached when the clip ends on its own; returns the entry to its ready-to-play state.
        MusicPlayerController.Instance.SetPause(false);
        isPlaying = false;
        SetActivePlayButton(true);
        UpdateSlider(0);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Losing focus mutes the preview through the volume loop in PlayClip.
        isMuted = !focus;
        if (focus && isPlaying)
        {
            // Pauses the music player again when focus returns while a preview plays.
            MusicPlayerController.Instance.SetPause(true);
        }
    }

    private void UpdateSlider(float value)
    {
        fillableImage.fillAmount = value;
    }

    protected override void Download()
    {
        if (audioClip == null)
        {
            // Blocks until the clip has loaded, so it is ready for later playback.
            audioClip = Addressables.LoadAssetAsync<AudioClip>(audioClipPath).WaitForCompletion();
        }
        base.Download();
        // The written file is the bytes of the download TextAsset, not the loaded clip.
        File.WriteAllBytes(SavePath, downloadData.bytes);
    }
}
