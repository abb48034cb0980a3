/// <summary>
/// Three-valued flag where Unspecified is -1, so the default value 0 means False.
/// </summary>
public enum NullableState
{
    Unspecified = -1, 
    False = 0,
    True = 1
}
