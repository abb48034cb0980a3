/*
 * A persistent player for short sounds requested by name, backed by a pool of AudioSources on its
 * own GameObject. A request reuses a pooled source tied to that name if it is idle or still at
 * time 0. Otherwise it claims an unnamed source or adds one, starts an Addressables load into it,
 * and plays once the clip arrives. Volumes follow the saved sound setting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AddressableAssets;
using System.Linq;
using System.Threading.Tasks;
using EventSystem;

public class SoundsPlayerController : MonoBehaviour, IEventListener
{
    public const string CONST_EXTENSION = ".ogg";

    private static SoundsPlayerController instance = null;
    private const string PREF_KEY = "Assets/Sounds/";

    public AudioListener AudioListener => AudioListenerController.Instance;

    public static SoundsPlayerController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SoundsPlayerController", new[] { typeof(SoundsPlayerController) })
                    .GetComponent<SoundsPlayerController>();
                DontDestroyOnLoad(instance);
            }

            return instance;
        }
    }

    public static void ForceUpdateVolume()
    {
        Instance.SetDefVolume();
    }

    private List<AudioSourceObject> audioSourceObjects = new List<AudioSourceObject>();

    private string GetAddressablesKey(string clipName)
    {
        // Example: "hit" becomes "Assets/Sounds/hit.ogg".
        return PREF_KEY + clipName + CONST_EXTENSION;
    }

    private GameSettingsData gameSettings => userData.gameSettingsData;

    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is RequestPlaySoundEvent)
        {
            var requestPlaySoundEvent = multipurposeEvent as RequestPlaySoundEvent;
            PlayClip(requestPlaySoundEvent.soundName, requestPlaySoundEvent.overrideVolume);
        }
    }

    private void PlayClip(string clipName, float? overrideVolume)
    {
        var audioSourceObject = GetAudioSourceByClipName(clipName);
        if (audioSourceObject == null) return;
        if (overrideVolume != null)
        {
            // The override scales the saved sound volume, so 0.5 with a setting of 0.8 gives 0.4.
            // The source keeps that volume for later plays until SetVolume runs.
            audioSourceObject.audioSource.volume = overrideVolume.Value * gameSettings.soundVolume;
        }
        audioSourceObject.Play();
    }

    private void OnValidate()
    {
        // Repeats Awake's setup when the component changes in the editor.
        Awake();
    }

    public void SetVolume(float value)
    {
        gameSettings.soundVolume = value;
        // Resets every pooled source, replacing any per-request volume.
        audioSourceObjects.ForEach(x => x.audioSource.volume = value);
    }

    private void SetDefVolume()
    {
        try
        {
            SetVolume(gameSettings.soundVolume);
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Fail with SetVolume for SoundController: {0}", e));
        }
    }

    private void Awake()
    {
        // With no AudioSource yet, one is created; otherwise every AudioSource on this object and
        // its children joins the pool.
        if (GetComponent<AudioSource>() == null)
            CreateNewAudioSourceObject();
        else
            audioSourceObjects = GetComponentsInChildren<AudioSource>()
                .Select(x => new AudioSourceObject(x)).ToList();
        SetDefVolume();
    }

    private AudioSourceObject GetAudioSourceByClipName(string clipName)
    {
        AudioSourceObject audioSourceObject = audioSourceObjects.FirstOrDefault(x =>
            x.ClipName == clipName && (x.IsAvailable || x.audioSource.time == 0));
        if (audioSourceObject == null)
        {
            // Only sources never given a name are claimed. Once LoadClip has set a name, ClipName
            // falls back to it even without a clip, so each source stays tied to one name.
            audioSourceObject = CreateOrGetAudioSourceObject();
            // LoadClip runs on without being awaited, and Play then waits for the clip.
            audioSourceObject.LoadClip(clipName, LoadAudioClip(clipName));
        }

        return audioSourceObject;
    }
    
    private AudioSourceObject CreateOrGetAudioSourceObject()
    {
        AudioSourceObject audioSourceObject = audioSourceObjects.FirstOrDefault(x => x.ClipName == null);
        if (audioSourceObject == null)
            audioSourceObject = CreateNewAudioSourceObject();
        return audioSourceObject;
    }

    private async Task<AudioClip> LoadAudioClip(string clipName)
    {
        if (clipName is not null)
        {
            string key = GetAddressablesKey(clipName);
            var operationHandle = Addressables.LoadAssetAsync<AudioClip>(key);
            // Polls once per yield until the operation is done and fully complete.
            while (!operationHandle.IsDone || operationHandle.PercentComplete < 1)
            {
                await Task.Yield();
            }
            return operationHandle.Result;
        }

        return null;
    }

    private AudioSourceObject CreateNewAudioSourceObject()
    {
        AudioSourceObject audioSourceObject = new AudioSourceObject(CreateNewAudioSource());
        audioSourceObjects.Add(audioSourceObject);
        return audioSourceObject;
    }

    private AudioSource CreateNewAudioSource()
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
        source.volume = gameSettings.soundVolume;
        return source;
    }

    private void OnDisable()
    {
        foreach (var audioSourceObject in audioSourceObjects)
        {
            audioSourceObject.audioSource.clip = null;
        }
    }
}
