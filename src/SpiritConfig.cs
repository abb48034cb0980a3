/*
 * Data types for spirits. ClickSpiritData carries a click and a spirit id as an event.
 * SpiritsConfig is an asset that looks spirits up by ID. SpiritsLevelConfig holds the level's
 * spirits, creates their scene copies and tracks which one is current. SpiritObject pairs an ID
 * with a spirit. currentSpiritID starts at -1, so the first GetNextSpirit selects index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EventSystem;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class ClickSpiritData : IMultipurposeEvent
{
    public BaseEventData eventData;
    public int spiritId;

    public ClickSpiritData(BaseEventData eventData, int spiritId)
    {
        this.eventData = eventData;
        this.spiritId = spiritId;
    }
}

[CreateAssetMenu(fileName = "SpiritsConfig", menuName = "ScriptableObjects/Spirits/SpiritsConfig", order = 1)]
public class SpiritsConfig : ScriptableObject
{
    public List<SpiritObject> Spirits;

    public  SpiritObject GetSpiritById(int id)
    {
        // Returns null when no entry has that ID.
        return Spirits.Find(spirit => spirit.ID == id);
    }
}

public class SpiritsLevelConfig
{
    private Spirit nextSpirit;
    [SerializeField] private List<SpiritObject> spiritsOnLevel;

    public Spirit NextSpirit
    {
        set => nextSpirit = value;
    }
    private int currentSpiritID = -1;
    
    public SpiritsLevelConfig(List<SpiritObject> spiritsOnLevel)
    {
        this.spiritsOnLevel = spiritsOnLevel;
    }

    public List<SpiritObject> SpiritsOnLevel => spiritsOnLevel;

    public int CurrentSpiritID => currentSpiritID;

    public void Init(Spirit defSpirit, int[] spiritCounts)
    {
        // Copies each entry so that replacing Spirit with a scene instance leaves the asset's own
        // list unchanged.
        spiritsOnLevel = spiritsOnLevel.Select(x => new SpiritObject(x)).ToList();
        
        for (int i = 0; i < spiritsOnLevel.Count; i++)
        {
            GameObject spiritOnScene = GameObject.Instantiate(spiritsOnLevel[i].Spirit.gameObject);
            Transform transform = defSpirit.transform;
            spiritOnScene.transform.parent = transform.parent;
            spiritOnScene.transform.position = transform.position;
            spiritOnScene.transform.rotation = transform.rotation;
            
            Spirit newSpirit = spiritOnScene.GetComponent<Spirit>();
            spiritsOnLevel[i].Spirit = newSpirit;
            // spiritCounts is indexed in step with spiritsOnLevel, and the indicator checks that
            // the two lengths match.
            newSpirit.ItemsToActivate = spiritCounts[i];
            newSpirit.Init(defSpirit);
            // Every spirit except the first starts in the active state.
            if (i != 0)
            {
                newSpirit.SetActiveState();
            }
        }
    }

    public void Reset()
    {
        currentSpiritID = 0;
    }

    /// <summary>
    /// A queued spirit wins and is matched by reference, then the queue is cleared. If the queued
    /// spirit is not found, the index stays where it is. Without a queue the index advances and
    /// wraps; for example, with 3 spirits, index 2 becomes 0.
    /// </summary>
    public Spirit GetNextSpirit()
    {
        if (nextSpirit != null)
        {
            for (int i = 0; i < spiritsOnLevel.Count; i++)
            {
                if (spiritsOnLevel[i].Spirit == nextSpirit)
                {
                    currentSpiritID = i;
                    break;
                }
            }
            nextSpirit = null;
        }
        else
        {
            currentSpiritID++;
            currentSpiritID = currentSpiritID >= spiritsOnLevel.Count ? 0 : currentSpiritID;
        }
        
        return spiritsOnLevel[currentSpiritID].Spirit;
    }

    /// <summary>
    /// The id is used as a list index, not as SpiritObject.ID. Example: id 3 with 3 spirits wraps
    /// to 0.
    /// </summary>
    public Spirit GetSpiritById(int id)
    {
        currentSpiritID = id;
        currentSpiritID = currentSpiritID >= spiritsOnLevel.Count ? 0 : currentSpiritID;
        return spiritsOnLevel[currentSpiritID].Spirit;
    }
}

[Serializable]
public class SpiritObject
{   
    public int ID;
    public Spirit Spirit;

    public SpiritObject()
    {
    }
    
    public SpiritObject(SpiritObject obj)
    {
        ID = obj.ID;
        this.Spirit = obj.Spirit;
    }
}
