/*
 * A piece-specific subclass of StateSwitcher that adds no members and gives the piece a distinct
 * serialized component type.
 */
using UnityEngine;
using StateMachine;

public class PieceStateMachine : StateSwitcher
{
}
