/*
 * Provider exposing a list of Interaction objects for a state.
 */
using System.Collections.Generic;

namespace StateMachine
{
    public interface IStateInteractionsProvider
    {
        List<Interaction> Interactions { get; }
    }
}
