/// <summary>
/// A piece's report that its state has changed.
/// </summary>
public interface IGridElementStateUpdate : IEventOriginatingFromPiece, StateMachine.IStateMachineEvent
{
}
