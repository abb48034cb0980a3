/*
 * Damage source covering a list of grid cells that can be switched off: after Interrupt, every
 * GetDamage call returns 0, while the cell array stays readable.
 */
using UnityEngine;

public class LineDamageSource : IDamageSource
{
    private GridPosition[] damagePositions;   
    public GridPosition[] DamagePositions { get { return damagePositions; } }

    /// <summary>
    /// The constructor argument replaces this initial value.
    /// </summary>
    private int damage = 1;

    private bool isActive;
    public bool IsActive { get { return isActive; } }

    public LineDamageSource(int damage, GridPosition[] damagePositions)
    {
        this.damage = damage;
        this.damagePositions = damagePositions;
        isActive = true;
    }

    public int GetDamage()
    {
        if (isActive)
        {
            return damage;
        }

        return 0;
    }

    public void Interrupt()
    {
        isActive = false;
    }
}
