/*
 * A StateSwitcher for the grid that adds nothing to its base class.
 */
using StateMachine;

public class GridStateMachine : StateSwitcher
{
}
