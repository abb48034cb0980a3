/*
 * Damage source with a fixed amount of 1; Interrupt has no effect.
 */
using UnityEngine;

public class ReachBottonDamageSource : IDamageSource
{
    int damage;

    public ReachBottonDamageSource()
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
