/*
 * Damage source worth 1; DamageablePathFollower counts it as health loss rather than movement.
 */
using UnityEngine;

public class CollectPathItemDamageSource : IDamageSource
{
    private int damage;

    public CollectPathItemDamageSource()
    {
        damage = 1;
    }

    public int GetDamage()
    {
        return damage;
    }

    public void Interrupt()
    {
    }
}
