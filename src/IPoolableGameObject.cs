/// <summary>
/// A pooled object may go through spawn and despawn many times, so both methods must be repeatable.
/// </summary>
public interface IPoolableGameObject
{
    /// <summary>
    /// Will be called when the object is spawned from the pool.
    /// The object should be reset in this function.
    /// </summary>
    void OnSpawn();
    
    /// <summary>
    /// Will be called when the object is despawned into the pool.
    /// The object should be stopped and disabled in this function.
    /// </summary>
    void OnDespawn();
}
