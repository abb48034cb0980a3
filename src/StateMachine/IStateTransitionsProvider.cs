/*
 * Provider exposing a list of Transition objects for a state.
 */
using System.Collections.Generic;

namespace StateMachine
{
    public interface IStateTransitionsProvider
    {
        List<Transition> Transitions { get; }
    }
}
