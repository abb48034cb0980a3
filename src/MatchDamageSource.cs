/*
 * Damage source worth 1 from a match, recording whether a swap caused that match; Interrupt does
 * nothing.
 */
using UnityEngine;

public class MatchDamageSource : IDamageSource
{
    private int damage;
    private bool causedBySwap;
    public bool CausedBySwap { get { return causedBySwap; } }

    public MatchDamageSource(bool causedBySwap)
    {
        damage = 1;
        this.causedBySwap = causedBySwap;
    }

    public int GetDamage()
    {
        return damage;
    }

    public void Interrupt()
    {
    }
}
