/*
 * Limits how often the level's drop item is spawned on the grid. The constructor counts copies of
 * the item already placed in the level. It turns spawning off when the level has no drop point,
 * and it registers MaybeGetSpecialPieceIdEvent with the grid's spawner. ReceiveEvent lowers the
 * count whenever a destroyed piece of that type is reported, so the spawn chance rises again.
 */
using UnityEngine;
using System;


public class DropsController : EventSystem.IEventSender, EventSystem.IEventListener
{
    private EventSystem.EventSender eventSender;

    private int itemId;
    private int itemsOnGrid;
    private int maxItemsOnGrid;
    private static int dropPointId = 99;

    private CellsGrid grid;

    public DropsController(LevelLoader.LevelDefinition levelDefiniton, CellsGrid grid)
    {
        this.grid = grid;
        
        eventSender = new EventSystem.EventSender();
        grid.SubscribeForEvents(this, new Type[] {typeof(GridElementDestroyedEvent)});

        itemId = levelDefiniton.dropProperties.itemId;

        itemsOnGrid = 0;
        maxItemsOnGrid = levelDefiniton.dropProperties.maxCount;

        bool containsDropPoint = false;
        for(int i = 0; i < levelDefiniton.height; i++)
        {
            for(int j = 0; j < levelDefiniton.width; j++)
            {
                // piecesData is indexed [row, column], with rows running up to height.
                if (levelDefiniton.piecesData[i, j] == itemId)
                {
                    itemsOnGrid++;
                }
            }
        }

        for(int i = 0; i < levelDefiniton.height; i++)
        {
            for(int j = 0; j < levelDefiniton.width; j++)
            {
                if (levelDefiniton.dropsData[i, j] == dropPointId)
                {
                    containsDropPoint = true;
                }
            }
        }

        // With no cell marked dropPointId, maxItemsOnGrid of 0 makes the spawn check below fail
        // every time.
        if (!containsDropPoint)
        {
            maxItemsOnGrid = 0;
        }

        grid.spawner.SetGetSpecialPieceId(this.MaybeGetSpecialPieceIdEvent);
    }

    public int? MaybeGetSpecialPieceIdEvent(bool initalSpawn, bool increaseCounter, GridPosition spawnPosition)
    {
        if(initalSpawn)
        {
            return null;
        }

        if(itemsOnGrid < maxItemsOnGrid)
        {
            // With maxItemsOnGrid 4 and itemsOnGrid 1 the threshold is 7500; Range(0, 10000)
            // yields 0–9999, so about 75% of rolls pass.
            float threshold = (float)(maxItemsOnGrid - itemsOnGrid) / maxItemsOnGrid;
            threshold *= 10000;

            if(UnityEngine.Random.Range(0, 10000) <= threshold)
            {
                // Passing false lets a caller get an id without it counting toward the limit.
                if(increaseCounter)
                {
                    itemsOnGrid++;
                }
                return itemId;
            }
            
            return null;
        }

        return null;
    }

    #region IEventSender
    public void ClearAllListeners() 
    { 
        eventSender.ClearAllListeners(); 
    }
    #endregion IEventSender

    #region IEventListener
    public void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        GridElementDestroyedEvent destroyedEvent = multipurposeEvent as GridElementDestroyedEvent;
        if(destroyedEvent == null)
        {
            return;
        }

        // Only the configured item type lowers the count; other destroyed pieces are ignored.
        if(destroyedEvent.PieceType == itemId)
        {
            itemsOnGrid--;
        }
    }

    public void SubscribeForEvents(EventSystem.IEventListener listener, Type[] eventTypes)
    {
        eventSender.SubscribeForEvents(listener, eventTypes);
    }

    public void UnsubscribeFromEvents(EventSystem.IEventListener listener)
    {
        eventSender.UnsubscribeFromEvents(listener);
    }
    #endregion IEventListener
}
