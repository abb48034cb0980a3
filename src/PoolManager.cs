/*
 * Object pooling: PoolManager keys pools by an int, and each ObjectPool recycles instances of one
 * prefab. Spawning reuses a despawned object when one is waiting and otherwise instantiates a copy
 * of the prefab. Despawning runs the object's OnDespawn and queues it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager
{
    public Dictionary<int, ObjectPool> objectPools = new Dictionary<int, ObjectPool>();
}

public class ObjectPool
{
    private IPoolableGameObject prefab;
    private List<IPoolableGameObject> objects;
    private Transform disableObjectsParent;
    public ObjectPool(IPoolableGameObject prefab, int initialCount, Transform disableObjectsParent)
    {
        this.prefab = prefab;
        this.disableObjectsParent = disableObjectsParent;
        objects = new List<IPoolableGameObject>();
    }

    public void DespawnGameObject(IPoolableGameObject newObject)
    {
        newObject.OnDespawn();
        objects.Add(newObject);
    }

    IPoolableGameObject CreateNewObject()
    {
        // Requires the prefab to be a MonoBehaviour; the copy is parented under
        // disableObjectsParent.
        var newObject = GameObject.Instantiate((prefab as MonoBehaviour).gameObject, disableObjectsParent);
        return newObject.GetComponent<IPoolableGameObject>();
    }

    public IPoolableGameObject SpawnGameObject()
    {
        // Reuse takes the front of the list, so the longest-waiting despawned object comes back
        // first.
        if (objects.Count > 0)
        {
            var newObject = objects[0];
            objects.RemoveAt(0);

            newObject.OnSpawn();
            return newObject;
        }
        return CreateNewObject();
    }
}
