/*
 * A lazily created singleton that listens for RequestShowHintEvent. It looks up the prefab for the
 * level and step in a config loaded through Addressables, instantiates it, initialises it from the
 * event's fields and hands it back through the event's callback.
 */
using EventSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class HintsSpawner : MonoBehaviour, IEventListener
{
    private const string hintsConfigPath = "Assets/Hints/HintsConfig.asset";

    private HintsConfig config;
    
    private HintsConfig Config
    {
        get
        {
            if (config == null)
            {
                // Blocks the calling frame until the asset loads, and later calls reuse the cached
                // result.
                config = Addressables.LoadAssetAsync<HintsConfig>(hintsConfigPath).WaitForCompletion();
            }

            return config;
        }
    }
    
    private static HintsSpawner instance;

    public static HintsSpawner Instance
    {
        get
        {
            if (instance == null)
            {
                // The field is assigned only here, so the first access creates a new GameObject
                // carrying this component and keeps it across scene loads.
                instance = new GameObject("HintsSpawner", new System.Type[] {typeof(HintsSpawner)}).GetComponent<HintsSpawner>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }
    
    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is RequestShowHintEvent)
        {
            var requestEvent = multipurposeEvent as RequestShowHintEvent;

            var hintData = Config.GetDataById(requestEvent.levelId, requestEvent.step);

            if (hintData == null || hintData.hintPrefab == null)
            {
                return;
            }
            
            var spawnedHint = Instantiate(hintData.hintPrefab);
            spawnedHint.Init(requestEvent.worldPos, requestEvent.autoDestroy, requestEvent.destroyTimeSec, 
                requestEvent.hintFrameWorldPos, requestEvent.camera, requestEvent.onOkClicked, requestEvent.onSkipClicked, requestEvent.arrowPositions);
            // Runs after Init, so the receiver gets a fully set up hint.
            requestEvent.callback?.Invoke(spawnedHint);
        }
    }
}
