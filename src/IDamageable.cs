/// <summary>
/// Health-based damage contract: take damage from a source, query health state, reset health.
/// </summary>
public interface IDamageable
{
    void TakeDamage(IDamageSource damageSource);
    bool IsDestroyed();
    bool CanTakeDamage();
    int RemainingHealth();
    void ResetHealth();
}
