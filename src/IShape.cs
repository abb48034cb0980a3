/// <summary>
/// A shape kept in BuildingBlocks' inventory.
/// </summary>
public interface IShape
{
}
