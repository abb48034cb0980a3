/*
 * Writes the game type from SetGameTypeArgs into the global user data whenever it runs; it accepts
 * every event.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "SetGameType", menuName = "ScriptableObjects/SceneStateMachine/Operations/SetGameType", order = 1)]
public class SetGameType : Operation
{
    /// <summary>
    /// Fetched from the global provider on each access instead of being cached.
    /// </summary>
    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        var setGameTypeArgs = defaultStateArgsProvider.GetArgsOfType<SetGameTypeArgs>();
        // When there is no global user data, the assignment is skipped and no error is raised.
        if(userData != null) userData.gameType = setGameTypeArgs.gameType;
    }

    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
            typeof(SetGameTypeArgs)
        };
    }
}
public class SetGameTypeArgs : IStateArgs
{
    /// <summary>
    /// The game type to store.
    /// </summary>
    public UserData.GameType gameType;
}
