/*
 * Spawns pooled particles that fly along a curved path to a target and then report back. Init must
 * run first: it builds one object pool per config entry, keyed by its ID, and subscribes to the
 * grid's RequestSpawnParticleEvent. A request may give its start as a grid cell, which is turned
 * into a world position. It then gets a random quadratic Bezier route, a pooled particle and a
 * callback fired on arrival.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EventSystem;
using UnityEngine;

public class CellsGridParticlesController : MonoBehaviour, IEventListener
{
    public CellsGridParticleConfig config;

    private CellsGrid cellsGrid;
    private PoolManager poolManager;
    
    public void Init(CellsGrid cellsGrid)
    {
        poolManager = new PoolManager();
        foreach (var cellsGridParticle in config.cellsGridParticles)
        {
            var objectPool = new ObjectPool(cellsGridParticle.Prefab, 1, transform);
            poolManager.objectPools.Add(cellsGridParticle.ID, objectPool);
        }

        this.cellsGrid = cellsGrid;
        cellsGrid.SubscribeForEvents(this, new[] { typeof(RequestSpawnParticleEvent) });
    }
    
    public void SpawnParticle(Vector3 startPos, Vector3 finalPos, int particleId, System.Action callBack, float despawnDelay, Color color = default)
    {
        List<RouteSection> sections = new();
        
        Vector3 p0 = startPos;
        Vector3 p1 = p0;
        // The control point sits 1.5 to 3 units below or above the start, picked by whether a
        // random number is even, and 0.75 to 1.5 units to the right, so successive particles bow
        // differently.
        p1.y += Random.Range(1.5f, 3f) * (Random.Range(0, 100) % 2 == 0 ? -1 : 1); 
        p1.x += Random.Range(0.75f, 1.5f);

        sections.Add(new RouteBezierSection(new Vector3[] { p0, p1, finalPos}));
        Route route = new(sections);

        var particle = poolManager.objectPools[particleId].SpawnGameObject() as CellsGridParticle;
        // Default Color is transparent black, so that color cannot be requested, and the particle
        // keeps its current start color.
        if (color != default)
            particle.ChangeParticleColor(color);
        particle.transform.position = p0;
        var movementLogic = particle.GetComponent<RouteBezierMovementLogic>();    
        movementLogic.SetRoute(route);
        movementLogic.StartMoving(() =>
        {
            DespawnDelayed(particle, despawnDelay);
            // The callback runs on arrival, before the delayed despawn.
            callBack.Invoke();
        }, RouteMovementDefintion.RouteMovementType.Default);
    }

    public async void DespawnDelayed(CellsGridParticle particle, float delay)
    {
        // The delay is in seconds; 0.5 waits 500 ms.
        await Task.Delay((int) (delay * 1000));
        particle.OnDespawn();
    }

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is RequestSpawnParticleEvent)
        {
            RequestSpawnParticleEvent requestSpawnParticleEvent = multipurposeEvent as RequestSpawnParticleEvent;
            CalculateMotionPositions(ref requestSpawnParticleEvent);
            SpawnParticle(requestSpawnParticleEvent.StartPos, requestSpawnParticleEvent.FinalPos, requestSpawnParticleEvent.ParticleId, requestSpawnParticleEvent.CallBack, requestSpawnParticleEvent.DespawnDelay, requestSpawnParticleEvent.ParticleColor);
        }
    }
    
    private void CalculateMotionPositions(ref RequestSpawnParticleEvent eventData)
    {
        // A zero StartPos counts as unset, so a real start at the world origin is replaced when a
        // grid position is given.
        if (eventData.StartPos == default && eventData.StartGridPos != null)
            eventData.StartPos = cellsGrid.CellsContainer.CellToWorldPosition(eventData.StartGridPos);
    }
}
