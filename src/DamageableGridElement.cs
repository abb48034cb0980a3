using UnityEngine;

/// <summary>
/// Health counter for grid elements. Damage is subtracted as given with no lower clamp, so health
/// can go below zero, and IsDestroyed holds at zero or below.
/// </summary>
public class DamageableGridElement : MonoBehaviour, IDamageable
{
    [SerializeField] private int maxHealth = 3;
    [SerializeField] private int currentHealth = 3;

    public int MaxHealth()
    {
        return maxHealth;
    }

    public virtual int RemainingHealth()
    {
        return currentHealth;
    }

    public virtual void SetHealth(int health)
    {
        currentHealth = health;
    }

    public virtual void ResetHealth()
    {
        currentHealth = maxHealth;
    }

    public virtual bool CanTakeDamage()
    {
        return currentHealth > 0;
    }

    public virtual bool IsDestroyed()
    {
        return currentHealth <= 0;
    }

    public virtual void TakeDamage(IDamageSource damageSource)
    {
        // Not guarded by CanTakeDamage; callers decide whether to apply damage.
        currentHealth -= damageSource.GetDamage();
    }
}
