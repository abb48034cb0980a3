/*
 * Base for a tappable spirit whose Spine animation states run through a TriggerSystem; subclasses
 * supply the effect in OnAvailableTap. Start adds a pointer-click handler. Tapping the current
 * spirit uses it if the grid allows a move and the indicator is charged. Tapping another spirit
 * queues it as next and plays the current spirit's exit. The state methods set isPlaying, fire a
 * trigger and hook Complete handlers: StopPlaying clears the flag, ShowNextSpirit brings in the
 * next spirit after an exit, and ActivateIfEnergyFull moves to the active state once the charge is
 * full. Init copies the grid and indicator from the template spirit, so it has to run before any
 * tap.
 */
using AnimationBetweenLevels;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Spirit : MonoBehaviour
{
    public CellsGrid cellsGrid;
    [SerializeField] protected SpiritBonusIndicator SpiritBonusIndicator;
    [SerializeField] protected DamageEffectDefinition DamageEffect;
    [SerializeField] protected int CellCount;
    
    protected AnimationBetweenLevels.TriggerSystem triggerSystem;
    private int itemsToActivate = 5;
    private bool isPlaying = false;
    public int id = 0;
    public enum AnimTriggerName
    {
        Start,
        Awake,
        Exit,
        Empty
    }

    public abstract void OnAvailableTap();

    /// <summary>
    /// Read through cellsGrid on every access, so it needs cellsGrid to be assigned.
    /// </summary>
    protected PiecesConfig piecesConfig => cellsGrid.spawner.piecesConfig;

    public int ItemsToActivate
    {
        set => itemsToActivate = value;
        get => itemsToActivate;
    }
    
    public void Init(Spirit prevSpirit)
    {
        cellsGrid = prevSpirit.cellsGrid;
        SpiritBonusIndicator = prevSpirit.SpiritBonusIndicator;
    }
    
    public bool IsPlaying => isPlaying;
    
    private void Awake()
    {
        triggerSystem = GetComponent<TriggerSystem>();
    }

    private void Start()
    {
        EventTrigger.Entry myEventTrigger = new EventTrigger.Entry();
        myEventTrigger.eventID = EventTriggerType.PointerClick;
        myEventTrigger.callback.AddListener((data) =>
        {
            // Taps are ignored while any spirit on the level is still animating.
            if (SpiritBonusIndicator.IsPlaying)
            {
                return;
            }
            
            if (SpiritBonusIndicator.CurrentSpirit.Spirit == this)
            {
                if (cellsGrid.CanMakeMove && SpiritBonusIndicator.CanActivate)
                {
                    ActivateSpiritEffect(data);
                }
            }
            else
            {
                // The queued spirit is picked up by GetNextSpirit once the current spirit's exit
                // completes. The tapped spirit also plays its own Exit trigger, but only the
                // current spirit hooks ShowNextSpirit.
                SpiritBonusIndicator.SpiritsLevelConfig.NextSpirit = this;
                SpiritBonusIndicator.CurrentSpirit.Spirit.SetExitState();
                triggerSystem.SetTrigger($"-{AnimTriggerName.Exit}");
            }
        });
        gameObject.AddComponent<EventTrigger>().triggers.Add(myEventTrigger);
    }

    /// <summary>
    /// Runs in this order: notify listeners of the tap, stop counting bonus pieces until the next
    /// GridStateUpdateEvent, run the subclass effect, play the exit, and zero the charge for the
    /// spirit that follows.
    /// </summary>
    public void ActivateSpiritEffect(BaseEventData eventData)
    {
        SpiritBonusIndicator.SendAvailableTap(new ClickSpiritData(eventData, id));
        SpiritBonusIndicator.IsAvailableForEvents = false;
        OnAvailableTap();
        SetExitState();
        SpiritBonusIndicator.Reset();
    }
    
    public void SetStartState()
    {
        isPlaying = true;
        // Trigger names are the enum name with a leading dash, for example "-Start".
        triggerSystem.SetTrigger($"-{AnimTriggerName.Start}");
        // Each handler is removed before it is added, so a state change never adds a second copy.
        triggerSystem.AnimationState.Complete -= StopPlaying;
        triggerSystem.AnimationState.Complete += StopPlaying;
        triggerSystem.AnimationState.Complete -=  ActivateIfEnergyFull;
        triggerSystem.AnimationState.Complete +=  ActivateIfEnergyFull;
    }
    
    public void SetActiveState()
    {
        isPlaying = true;
        triggerSystem.SetTrigger($"-{AnimTriggerName.Awake}");
        triggerSystem.AnimationState.Complete -= StopPlaying;
        triggerSystem.AnimationState.Complete += StopPlaying;
    }

    private void StopPlaying(Spine.TrackEntry trackEntry)
    {
        isPlaying = false;
    }

    public void SetEmptyState()
    {
        triggerSystem.SetTrigger($"-{AnimTriggerName.Empty}");
    }

    public void SetExitState()
    {
        isPlaying = true;
        triggerSystem.SetTrigger($"-{AnimTriggerName.Exit}");
        triggerSystem.AnimationState.Complete -=  ShowNextSpirit;
        triggerSystem.AnimationState.Complete +=  ShowNextSpirit;
        triggerSystem.AnimationState.Complete -= StopPlaying;
        triggerSystem.AnimationState.Complete += StopPlaying;
    }
    
    /// <summary>
    /// Uses an equality test, so a count set past ItemsToActivate by ForceCharge or a saved count
    /// does not trigger the active state here.
    /// </summary>
    public void ActivateIfEnergyFull(Spine.TrackEntry trackEntry)
    {
        if (SpiritBonusIndicator.CurrentCount == ItemsToActivate)
        {
            // Unhooks itself after it fires, so it runs at most once per SetStartState.
            triggerSystem.AnimationState.Complete -=  ActivateIfEnergyFull;
            this.SetActiveState();
        }
    }

    public void ShowNextSpirit(Spine.TrackEntry trackEntry)
    {
        var spirit = SpiritBonusIndicator.SpiritsLevelConfig.GetNextSpirit();
        spirit.SetStartState();
        // The handler removes itself so it fires once per exit.
        triggerSystem.AnimationState.Complete -=  ShowNextSpirit;
        SpiritBonusIndicator.ResetTransforms();
        // A null trackEntry comes from the indicator's Init call, and in that case the outgoing
        // template skips the active state.
        if (this != spirit && trackEntry != null)
        {
            SetActiveState();
        }
    }

    public void ShowSpiritWithData(GameData savedGameData)
    {
        int spiritId = savedGameData.currentSpiritId;
        int spiritCount = savedGameData.currentSpiritCount;
        // An id of 0 or less keeps the spirit already shown. GetSpiritById treats the id as a list
        // index and wraps out-of-range ids to 0.
        if (spiritId > 0)
        {
            Spirit spirit = SpiritBonusIndicator.SpiritsLevelConfig.GetSpiritById(spiritId);
            spirit.SetStartState();
            SpiritBonusIndicator.Reset(spiritCount);
            if (this != spirit)
            {
                SetActiveState();
            }
        }
    }
}
