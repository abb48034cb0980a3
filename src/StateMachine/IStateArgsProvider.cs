/*
 * Generic store of state arguments keyed by IStateArgs type: get, add or remove.
 */
namespace StateMachine
{
    public interface IStateArgsProvider
    {
        T GetArgsOfType<T>() where T : IStateArgs;
        void AddArgsOfType<T>(T args) where T : IStateArgs;
        void RemoveArgsOfType<T>() where T : IStateArgs;
    }
}
