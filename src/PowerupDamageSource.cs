/*
 * Damage source whose amount comes from the constructor; Interrupt leaves it unchanged.
 */
using UnityEngine;

public class PowerupDamageSource : IDamageSource
{
    private int damage;

    public PowerupDamageSource(int damage)
    {
        this.damage = damage;
    }

    public int GetDamage()
    {
        return damage;
    }

    public void Interrupt()
    {
    }
}
