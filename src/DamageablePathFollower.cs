/*
 * Damageable for path-following pieces that routes damage two ways: a CollectPathItemDamageSource
 * lowers health, any other source adds its amount to movementDistance instead.
 */
using UnityEngine;

public class DamageablePathFollower : DamageableGridElement, IDamageable
{
    /// <summary>
    /// These fields are separate from the base class's private fields of the same names; MaxHealth
    /// and SetHealth are not overridden and act on the base values.
    /// </summary>
    [SerializeField] private int maxHealth = 1;
    private int currentHealth;
    private int movementDistance;

    public override int RemainingHealth()
    {
        return currentHealth;
    }

    public int MovementDistance() { return movementDistance; }

    public override void ResetHealth()
    {
        currentHealth = maxHealth;
        movementDistance = 0;
    }

    public void ResetMovementDistance()
    {
        movementDistance = 0;
    }

    public override bool CanTakeDamage()
    {
        return currentHealth > 0;
    }

    public override bool IsDestroyed()
    {
        // Destroyed only at exactly zero.
        return currentHealth == 0;
    }

    public override void TakeDamage(IDamageSource damageSource)
    {
        if (damageSource is CollectPathItemDamageSource)
        {
            currentHealth -= damageSource.GetDamage();
            return;
        }

        movementDistance += damageSource.GetDamage();       
    }
}
