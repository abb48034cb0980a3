using EventSystem;
using StateMachine;
using UnityEngine;

/// <summary>
/// This event is intended to make the gameElement update its state. Internally, gameElement will forward the request to
/// its definition, capabilities, and status, all three can optionally refresh
/// </summary>
public class GridElementStateUpdateRequest : IStateMachineEvent, IMultipurposeEvent
{
    private bool updateDefinition;
    private bool updateCapabilities;
    private bool updateStatus;

    public bool UpdateDefinition { get { return updateDefinition; } }
    public bool UpdateCapabilities { get { return updateCapabilities; } }
    public bool UpdateStatus { get { return updateStatus; } }

    /// <summary>
    /// Each flag selects which part refreshes; all false requests nothing.
    /// </summary>
    public GridElementStateUpdateRequest(bool updateDefinition, bool updateCapabilities, bool updateStatus)
    {
        this.updateDefinition = updateDefinition;
        this.updateCapabilities = updateCapabilities;
        this.updateStatus = updateStatus;
    }
}
