/*
 * Damage source with a fixed amount of 1 that ignores Interrupt.
 */
using UnityEngine;

public class NearbyElementDestroyedDamageSource : IDamageSource
{
    private int damage;

    public NearbyElementDestroyedDamageSource()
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
