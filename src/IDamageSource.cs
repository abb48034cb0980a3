/// <summary>
/// Damage source contract: reports a damage amount as an int and can be interrupted.
/// </summary>
public interface IDamageSource
{
    int GetDamage();
    void Interrupt();
}
