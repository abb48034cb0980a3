/*
 * Carries a request to spawn a particle that travels to a final position, with an id, a completion
 * callback, a despawn delay and a color. The start is given either as a world position or as a
 * grid position, depending on the constructor used. StartPos is the only value writable after
 * construction.
 */
using System;
using UnityEngine;

public class RequestSpawnParticleEvent : IGridEvent, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent
{
    private GridPosition startGridPos;
    private Vector3 startPos;
    private Vector3 finalPos;
    private int particleId;
    private Action callBack;
    private float despawnDelay;
    private Color particleColor;

    public GridPosition StartGridPos => startGridPos;
    public Vector3 StartPos { get => startPos; set => startPos = value; }
    public Vector3 FinalPos => finalPos;
    public int ParticleId => particleId;
    public Action CallBack => callBack;
    public float DespawnDelay => despawnDelay;
    public Color ParticleColor => particleColor;

    /// <summary>
    /// Leaves startGridPos at its default; the color defaults to all-zero (0,0,0,0).
    /// </summary>
    public RequestSpawnParticleEvent(Vector3 startPos, Vector3 finalPos, int particleId, Action callBack, float despawnDelay = 0f, Color particleColor = new Color())
    {
        this.startPos = startPos;
        this.finalPos = finalPos;
        this.particleId = particleId;
        this.callBack = callBack;
        this.despawnDelay = despawnDelay;
        this.particleColor = particleColor;
    }

    /// <summary>
    /// Leaves startPos at Vector3.zero until StartPos is set; the despawn delay has no default
    /// here.
    /// </summary>
    public RequestSpawnParticleEvent(GridPosition startGridPos, Vector3 finalPos, int particleId, Action callBack, float despawnDelay, Color particleColor = new Color())
    {
        this.startGridPos = startGridPos;
        this.finalPos = finalPos;
        this.particleId = particleId;
        this.callBack = callBack;
        this.despawnDelay = despawnDelay;
        this.particleColor = particleColor;
    }
    /// <summary>
    /// Same value as StartGridPos.
    /// </summary>
    public GridPosition GridPosition => startGridPos;
}
