/*
 * Damage source worth a fixed 1 that also carries an ActivationType, which ActivationTypeMatches
 * compares when the source arrives inside a DamageEvent.
 */
using UnityEngine;

public class ActivationDamageSource : IDamageSource
{
    private int damage;

    private ActivationType activationType;
    public ActivationType ActivationType {  get { return activationType; } set { activationType = value; } }

    public ActivationDamageSource(ActivationType activationType)
    {
        damage = 1;
        this.activationType = activationType;
    }
 
    public int GetDamage()
    {
        return damage;
    }

    public void Interrupt()
    {
    }
}
