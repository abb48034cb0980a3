/*
 * A pooled grid tile that holds its grid position, its definition data, two sprite renderers and a
 * route movement component. It keeps no placement logic of its own. The owning grid spawns it from
 * a pool, moves its transform, calls Init to record position and definition, and registers it in a
 * container. OnSpawn and OnDespawn are the pool hooks that show and hide the object.
 */
using StateMachine;
using UnityEngine;

public class BackCell : MonoBehaviour, IGridElement, IStateMachineOwner, IPoolableGameObject
{
    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private SpriteRenderer overlaySprite;
    [SerializeField] private RouteMovementLogic movementLogic;

    private EventSystem.EventSender eventSender = new EventSystem.EventSender();

    private GridPosition position;
    private BackCellDefinitionData definitionData;
    public GridPosition Position => position;
    public RouteMovementLogic MovementLogic => movementLogic;
    public SpriteRenderer Sprite => sprite;
    public SpriteRenderer OverlaySprite => overlaySprite;

    /// <summary>
    /// Reads the data stored by Init, so it only works after Init has run at least once.
    /// </summary>
    public int defId { get { return definitionData.defintionId; } }
    /// <summary>
    /// matchColor is a plain int, so once Init has run this nullable result always carries a value;
    /// callers compare it directly with a match color.
    /// </summary>
    public int? colorId { get { return definitionData.matchColor; } }
    
    public bool IsDamageable()
    {
        throw new System.NotImplementedException();
    }

    public IDamageable GetDamageableComponent()
    {
        throw new System.NotImplementedException();
    }

    public bool HasVisualComponent()
    {
        throw new System.NotImplementedException();
    }

    public GameElementVisual GetVisualComponent()
    {
        throw new System.NotImplementedException();
    }

    public EventSystem.IEventListener GetEventListener()
    {
        throw new System.NotImplementedException();
    }

    public EventSystem.IEventSender GetEventSender()
    {
        throw new System.NotImplementedException();
    }

    public RouteMovementLogic GetMovementLogic()
    {
        throw new System.NotImplementedException();
    }

    public GridElementDefinitionData GetDefinitionData()
    {
        throw new System.NotImplementedException();
    }

    public DamageEffectDefinition GetDamageEffectDefinition()
    {
        throw new System.NotImplementedException();
    }

    public GridElementState GetState()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Only records the values and moves nothing; callers place the transform and update the grid
    /// container themselves, as SwapBackCells and SpawnImage do.
    /// </summary>
    public void Init(GridPosition position, BackCellDefinitionData definitionData)
    {
        this.position = position;
        this.definitionData = definitionData;
    }

    public void ChangeSpriteColor(Color color)
    {
        sprite.color = color;
    }

    public void OnSpawn()
    {
        gameObject.SetActive(true);
    }

    public void OnDespawn()
    {
        gameObject.SetActive(false);
        // Gives the pooled object a fixed name again before it waits in the pool.
        gameObject.name = "BackCell";
    }

    public int GetDamageVisualEffectIndex()
    {
        throw new System.NotImplementedException();
    }
}
