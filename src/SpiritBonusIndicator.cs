/*
 * Tracks the charge of the current spirit and owns the level's SpiritsLevelConfig. Init builds the
 * level's spirits from the config, clones them in place of the scene template, shows the first
 * one, resets the charge, destroys the template and subscribes to grid events. Each destroyed
 * bonus piece requests a particle that flies to the indicator. The particle's callback raises the
 * count, and a full count puts the current spirit into its active state. Using a spirit stops
 * counting until the next GridStateUpdateEvent. Update eases the progress bar's height toward the
 * target each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpiritBonusIndicator : MonoBehaviour, EventSystem.IEventListener, EventSystem.IEventSender
{
    public static event Action<ClickSpiritData> OnAvailableTap = delegate { };

    [SerializeField] private Spirit defSceneSpirit;
    [SerializeField] private Transform[] transforms;
    public SpiritsLevelConfig SpiritsLevelConfig;
    
    [SerializeField] private SpiritsConfig spiritsConfig;
    [SerializeField] private SpriteRenderer progressBar;
    
    /// <summary>
    /// Bar height for a full charge. Each counted piece adds an equal share of it.
    /// </summary>
    private float finalProgressValue = 2.28f;
    private float currentPercentage;
    private float progressStep;
    [SerializeField] private float fillSpeed = 1f;

    private int currentCount = 0;
    private int maxCount;
    [SerializeField] private int particleId;
    
    private EventSystem.EventSender eventSender;
    private CellsGrid cellsGrid;
    private bool isAvailableForEvents = true;
    public int CurrentCount => currentCount;

    /// <summary>
    /// Uses &gt;= so a forced charge above the threshold still allows activation.
    /// </summary>
    public bool CanActivate => currentCount >= maxCount;
    public bool IsPlaying
    {
        get
        {
            foreach (SpiritObject spiritObject in SpiritsLevelConfig.SpiritsOnLevel)
            {
                if (spiritObject.Spirit.IsPlaying)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public SpiritObject CurrentSpirit
    {
        get
        {
            // The indicator is deactivated when the level has no spirits, and then there is no
            // current spirit.
            if (!gameObject.activeSelf)
            {
                return null;
            }

            return SpiritsLevelConfig.SpiritsOnLevel[SpiritsLevelConfig.CurrentSpiritID];
        }
    }

    public bool IsAvailableForEvents
    {
        get => isAvailableForEvents;
        set => isAvailableForEvents = value;
    }

    public void Init(CellsGrid cellsGrid, GameData savedGameData, int[] spiritsId, int[] spiritCounts)
    {
        // Created before the early return so that subscribing and sending still work on a level
        // without spirits.
        eventSender = new EventSystem.EventSender();
        this.cellsGrid = cellsGrid;
        if (spiritsId.Length == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        
        List<SpiritObject> spirits = spiritsId.ToList().Select((spiritId) => spiritsConfig.GetSpiritById(spiritId)).ToList();

        if (spiritsId.Length != spiritCounts.Length)
        {
            throw new Exception("Spirit Helpers and Spirit Counts properties have different number of items (" + spiritsId.Length + " and " + spiritCounts.Length);
        }
        
        SpiritsLevelConfig = new SpiritsLevelConfig(spirits);
        defSceneSpirit.cellsGrid = cellsGrid;
        SpiritsLevelConfig.Init(defSceneSpirit, spiritCounts);
        // GetNextSpirit moves the index from -1 to 0 and starts the first spirit. The null track
        // entry stops the template from entering the active state.
        defSceneSpirit.ShowNextSpirit(null);
        // Must run before the template is destroyed and after an index exists, because it reads
        // CurrentSpirit's threshold.
        Reset();
        Destroy(defSceneSpirit.gameObject);
        SpiritsLevelConfig.Reset();
        
        if (savedGameData != null)
        {
            CurrentSpirit.Spirit.ShowSpiritWithData(savedGameData);
        }
        this.cellsGrid.SubscribeForEvents(this, new Type[]
        {
            typeof(GridElementDestroyedEvent),
            typeof(GridStateUpdateEvent)
        });
    }

    public void ResetTransforms()
    {
        // The current spirit moves to slot 0 at half scale. The spirit at list index 0 takes the
        // current spirit's slot. Example: with three spirits and id 2, spirit 2 goes to slot 0,
        // spirit 0 to slot 2 and spirit 1 stays in slot 1.
        int id = SpiritsLevelConfig.CurrentSpiritID;
        var spiritTransform = SpiritsLevelConfig.SpiritsOnLevel[id].Spirit.transform;
        spiritTransform.position = transforms[0].position;
        spiritTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        
        for (int i = 0; i < SpiritsLevelConfig.SpiritsOnLevel.Count; i++)
        {
            if (i != id)
            {
                var otherSpiritTransform = SpiritsLevelConfig.SpiritsOnLevel[i].Spirit.transform;
                otherSpiritTransform.position = transforms[i == 0 ? id : i].position;
                otherSpiritTransform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
        }
    }

    public void Reset(int setCount = 0)
    {
        currentCount = setCount;
        // The bar drops to empty at once, then Update regrows it toward any restored count.
        progressBar.size = new Vector2(progressBar.size.x, 0);
        maxCount = CurrentSpirit.Spirit.ItemsToActivate;
        // Example: ItemsToActivate 5 gives a step of 0.456, so a restored count of 2 targets a
        // height of 0.912.
        progressStep = 1f / maxCount * finalProgressValue;
        currentPercentage = currentCount * progressStep;
    }

    public void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is GridStateUpdateEvent)
        {
            IsAvailableForEvents = true;
            return;
        }
        // Only two event types are subscribed, so anything that is not a state update is treated
        // as a destroyed element.
        GridElementDestroyedEvent eventData =  multipurposeEvent as GridElementDestroyedEvent;
        if (cellsGrid.spawner.piecesConfig.IsBonusPiece(eventData.PieceType) && IsAvailableForEvents)
        {
            void callback()
            {
                // The check runs again on arrival because the spirit may have been used, or the
                // charge filled, while the particle was in flight.
                if (currentCount < maxCount && IsAvailableForEvents)
                {
                    currentCount++;
                    currentPercentage = currentCount * progressStep;
                    // Reaching the threshold exactly wakes the current spirit and plays the
                    // full-charge sound. Counts below it play the increase sound instead.
                    if (currentCount == maxCount)
                    {
                        int id = SpiritsLevelConfig.CurrentSpiritID;
                        SpiritsLevelConfig.SpiritsOnLevel[id].Spirit.SetActiveState();
                        SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent("combo4"));
                    }
                    else
                    {
                        SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent("fire_increase"));
                    }
                }
            }
            eventSender.SendEventToListeners(new RequestSpawnParticleEvent((eventData.GridElement as Piece).transform.position, transform.position, particleId, callback));
        }
    }

    /// <summary>
    /// Sets the count without checking the threshold and without changing the spirit's state.
    /// </summary>
    public void ForceCharge(int charge)
    {
        currentCount = charge;
        currentPercentage = currentCount * progressStep;
    }

    public void SubscribeForEvents(EventSystem.IEventListener listener, Type[] eventTypes)
    {
        eventSender.SubscribeForEvents(listener, eventTypes);
    }

    public void UnsubscribeFromEvents(EventSystem.IEventListener listener)
    {
        eventSender.UnsubscribeFromEvents(listener);
    }

    public void ClearAllListeners()
    {
        eventSender.ClearAllListeners();
    }

    public void Update()
    {
        // Closes a fraction of the gap each frame. With fillSpeed 1 and a 0.016 s frame, that is
        // about 1.6 percent of the remaining distance.
        progressBar.size = new Vector2(progressBar.size.x, Mathf.Lerp(progressBar.size.y, currentPercentage, Time.deltaTime * fillSpeed));
    }

    /// <summary>
    /// Reaches both the subscribed listeners and the static OnAvailableTap event.
    /// </summary>
    public void SendAvailableTap(ClickSpiritData eventData)
    {
        eventSender.SendEventToListeners(eventData);
        OnAvailableTap(eventData);
    }
}
