/*
 * Bundles an element's definition data, capabilities and status into one state with the timestamp
 * of its last update. The constructor builds new instances from its three inputs, so the state
 * does not share them with the caller. SetOverrideData layers another state's three parts over
 * these without copying, and ClearOverrideData removes all three layers together. Each Update
 * method merges values through the part's UpdateValues and stamps the time from TimestampProvider.
 */
using System;
using UnityEngine;

[Serializable]
public class GridElementState
{
    public GridElementType type;
    private int timestamp;
    private GridElementDefinitionData definitionData;
    private GridElementCapabilities capabilities;
    private GridElementStatus status;

    public int Timestamp { 
        get { 
            return timestamp;
        }
    }

    public GridElementDefinitionData DefinitionData { 
        get { 
            return definitionData;
        }
    }

    public GridElementCapabilities Capabilities { 
        get { 
            return capabilities;
        }
    }

    public GridElementStatus Status { 
        get { 
            return status;
        }
    }

    public GridElementState(
        GridElementDefinitionData definitionData,
        GridElementCapabilities capabilities,
        GridElementStatus status
    ){
        // The definition copy takes the source's effective values but no override, while the
        // capability and status copies take only their stored flags.
        this.definitionData = new GridElementDefinitionData(definitionData);
        this.capabilities = new GridElementCapabilities(capabilities);
        this.status = new GridElementStatus(status);
    }

    public void SetOverrideData(GridElementState other){
        // The other state's parts are referenced rather than copied, so changes to them show
        // through until ClearOverrideData.
        definitionData.Override(other.definitionData);
        capabilities.Override(other.capabilities);
        status.Override(other.status);
    }

    public void ClearOverrideData(){
        definitionData.ClearOverride();
        capabilities.ClearOverride();
        status.ClearOverride();
    }

    public void UpdateStatus(GridElementStatus status){
        this.status.UpdateValues(status);
        // Only the Update methods stamp the time, so setting or clearing overrides leaves
        // Timestamp unchanged.
        timestamp = TimestampProvider.Timestamp;
    }
    
    public void UpdateDefinition(GridElementDefinitionData definition){
        definitionData.UpdateValues(definition);
        timestamp = TimestampProvider.Timestamp;
    }
    
    public void UpdateCapabilities(GridElementCapabilities capabilities){
        this.capabilities.UpdateValues(capabilities);
        timestamp = TimestampProvider.Timestamp;
    }

    public override string ToString(){ 
        // Builds a compact debug string of the match color and then each flag as 1 or 0, using
        // effective values with overrides applied.
        return 
            "ID:" + DefinitionData.MatchColor +
            "s" + (Capabilities.CanSwap     ?"1":"0") +
            "m" + (Capabilities.CanMatch    ?"1":"0") +
            "d" + (Capabilities.CanDrop     ?"1":"0") +
            "a" + (Capabilities.CanActivate ?"1":"0") +
            "v" + (Capabilities.CanMove     ?"1":"0") +
            "D" + (Status.IsDropping        ?"1":"0") +
            "M" + (Status.IsMatching        ?"1":"0") +
            "X" + (Status.IsDestroying      ?"1":"0");
    }
}
