/*
 * Damage source carrying a stage number alongside its damage, which defaults to 1; both are
 * read-only after construction.
 */
using UnityEngine;

public class RemoveBlockerDamageSource : IDamageSource
{
    int damage;
    int stage;

    public RemoveBlockerDamageSource(int stage, int damage = 1)
    {
        this.damage = damage;
        this.stage = stage;
    }

    public int GetDamage()
    {
        return damage;
    }

    public int Stage   { get { return stage; } }

    public void Interrupt()
    {
    }
}
