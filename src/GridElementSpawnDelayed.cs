/*
 * Grid event asking for the given element ids to be spawned, with particles from originPoint. They
 * go onto cells the predicate accepts or onto fixed positions. Its GridPosition is always
 * GridPosition.Zero.
 */
using System;
using UnityEngine;

public class GridElementSpawnDelayed : IGridEvent
{
    public int[] ids;
    public Predicate<Cell> predicate;
    public int particleId;
    public Vector2 originPoint;
    public float hideParticlesDelay;
    public GridPosition[] positions;
    
    public GridElementSpawnDelayed(int particleId, Vector2 originPoint, int[] ids, Predicate<Cell> predicate, float hideParticlesDelay, GridPosition[] positions = null)
    {
        this.particleId = particleId;
        this.hideParticlesDelay = hideParticlesDelay;
        this.originPoint = originPoint;
        this.ids = ids;
        this.predicate = predicate;
        // positions defaults to null; BossLevelGoal.ForceSpawnElement is the caller here that
        // passes one.
        this.positions = positions;
    }

    public GridPosition GridPosition => GridPosition.Zero;
}
