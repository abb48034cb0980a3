/*
 * A persistent music player that plays a playlist in order on its own AudioSource, wrapping back
 * to the first clip. Init swaps in a different playlist, fading the current clip out over one
 * second first. Update starts the next clip once the current one stops. Volume is read from and
 * written to the saved music setting, and a clip started while paused is paused at once.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayerController : MonoBehaviour
{
    private static MusicPlayerController instance = null;

    [SerializeField] private List<AudioClip> audioClips;
    private AudioSource audioSource;

    private int currentClipId;
    private bool canChangeClip;
    private CancellationTokenSource cancellationTokenSource;
    private bool isPaused;

    public AudioListener AudioListener => AudioListenerController.Instance;
    public List<AudioClip> AudioClips => audioClips;

    public static MusicPlayerController Instance
    {
        get
        {
            if (instance == null)
            {
                // Created on first access. Awake runs while the object is built, so the source is
                // set up before Instance returns, and DontDestroyOnLoad keeps it across scene
                // loads.
                instance = new GameObject("MusicPlayerController", new[] { typeof(MusicPlayerController) })
                    .GetComponent<MusicPlayerController>();
                DontDestroyOnLoad(instance);
            }

            return instance;
        }
    }

    public static void ForceUpdateVolume()
    {
        Instance.SetDefVolume();
    }

    private GameSettingsData gameSettings => userData.gameSettingsData;

    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public void SetVolume(float value)
    {
        gameSettings.musicVolume = value;
        audioSource.volume = value;
    }

    private void SetDefVolume()
    {
        // Exceptions from reading or applying the saved setting are logged, not thrown.
        try
        {
            SetVolume(gameSettings.musicVolume);
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Fail with SetVolume for MusicController: {0}", e));
        }
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        SetDefVolume();
    }

    private void Update()
    {
        // isPaused is checked because a paused source also reports isPlaying false. canChangeClip
        // stays false until a clip has been started.
        if (audioSource?.clip != null && !isPaused && !audioSource.isPlaying && canChangeClip)
        {
            canChangeClip = false;
            StartNextClip();
        }
    }

    public async void Init(List<AudioClip> audioClips)
    {
        // Calling Init again with the same clips in the same order leaves playback untouched.
        if (!isSameList(audioClips))
        {
            this.audioClips = new List<AudioClip>(audioClips);
            // -1 makes StartNextClip pick index 0.
            currentClipId = -1;
            // Cancelling stops a fade from an earlier Init, whose call then ends with the
            // cancellation exception instead of reaching its StartNextClip.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new CancellationTokenSource();
            if (audioSource?.clip != null)
                await FadeLastClip(1, cancellationTokenSource.Token);
            StartNextClip();
        }
    }

    private bool isSameList(List<AudioClip> clips)
    {
        if (clips == null && audioClips == null)
            return true;
        if (clips == null || audioClips == null)
            return false;
        if (clips.Count != audioClips.Count)
            return false;

        for (int i = 0; i < clips.Count; i++)
        {
            if (clips[i] != audioClips[i])
                return false;
        }

        return true;
    }

    private void StartNextClip()
    {
        if (audioClips == null || audioClips.Count == 0)
        {
            canChangeClip = true;
            return;
        }

        // Example with 3 clips: -1 goes to 0, 0 to 1, and 2 wraps to 0.
        currentClipId = currentClipId == audioClips.Count - 1 || currentClipId < 0 ? 0 : currentClipId + 1;
        audioSource.clip = audioClips[currentClipId];
        // Restores the saved volume, which a fade may have lowered.
        SetDefVolume();
        audioSource.Play();
        if (isPaused)
        {
            audioSource.Pause();
        }
        canChangeClip = true;
    }

    private async Task FadeLastClip(float fadeTime, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        
        if (audioSource.clip == null)
            return;

        float currentTime = 0;
        float startVolume = audioSource.volume;
        // Linear fade: with fadeTime 1 and a start volume of 0.8, the volume is 0.6 after 0.25 s.
        while (currentTime <= fadeTime)
        {
            if (cancellationToken.IsCancellationRequested)
                cancellationToken.ThrowIfCancellationRequested();
            await Task.Yield();
            currentTime += Time.deltaTime;
            if (audioSource != null)
                audioSource.volume = startVolume * (1 - currentTime / fadeTime);
        }
    }

    public void SetPause(bool pause)
    {
        isPaused = pause;
        if (pause)
        {
            audioSource.Pause();
            return;
        }

        audioSource.UnPause();
    }

    public async void StopCurrentClip()
    {
        if (audioSource?.clip != null)
            await FadeLastClip(1, cancellationTokenSource.Token);
        audioSource.Stop();
        // With the list empty, Update's call to StartNextClip returns without starting anything,
        // so the music stays stopped.
        audioClips.Clear();
    }
}
