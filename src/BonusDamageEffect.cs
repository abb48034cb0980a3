/*
 * Holds the given array of LineDamageSource lines; the array reference is stored, not copied.
 */
using UnityEngine;

public class BonusDamageEffect
{
    public LineDamageSource[] damageLines;

    public BonusDamageEffect(LineDamageSource[] damageLines)
    {
        this.damageLines = damageLines;
    }
}
