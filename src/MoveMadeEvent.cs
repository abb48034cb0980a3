/*
 * Records the kind of move made. MoveCounterController takes one move for every type.
 */
using EventSystem;

public class MoveMadeEvent : IMultipurposeEvent
{
    public enum MoveType
    {
        SwapAndMatch,
        SwapAndActivate,
        ActivateInPlace
    }
    private MoveType typeOfMove; public MoveType TypeOfMove { get => typeOfMove; }

    public MoveMadeEvent(MoveType typeOfMove)
    {
        this.typeOfMove = typeOfMove;
    }
}
