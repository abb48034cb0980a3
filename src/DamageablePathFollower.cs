using UnityEngine;

/// <summary>
/// Collect-item damage lowers health; every other source instead adds its damage to the distance
/// this follower should move.
/// </summary>
public class DamageablePathFollower : MonoBehaviour, IDamageable
{
    [SerializeField] private int maxHealth = 1;
    private int currentHealth;
    private int movementDistance;

    public int RemainingHealth()
    {
        return currentHealth;
    }

    public int MovementDistance() { return movementDistance; }

    /// <summary>
    /// Also clears the accumulated movement distance.
    /// </summary>
    public void ResetHealth()
    {
        currentHealth = maxHealth;
        movementDistance = 0;
    }

    public void ResetMovementDistance()
    {
        movementDistance = 0;
    }

    public bool CanTakeDamage()
    {
        return currentHealth > 0;
    }

    public bool IsDestroyed()
    {
        return currentHealth == 0;
    }

    public void TakeDamage(IDamageSource damageSource)
    {
        // Type check is exact to this class, so other sources never reduce health here.
        if (damageSource is CollectPathItemDamageSource)
        {
            currentHealth -= damageSource.GetDamage();
            return;
        }

        movementDistance += damageSource.GetDamage();       
    }
}
