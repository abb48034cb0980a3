/*
 * On SceneLoadedEvent or RequestRestartGameplayEvent, unloads each scene state listed in its
 * UnloadStateArgs, one after another, skipping any whose scene isn't loaded.
 */
using UnityEngine;
using StateMachine;
using System;

[CreateAssetMenu(fileName = "UnloadStates", menuName = "ScriptableObjects/SceneStateMachine/Operations/UnloadStates", order = 1)]
public class UnloadStates : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is SceneLoadedEvent || stateMachineEvent is RequestRestartGameplayEvent;
    }

    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        UnloadStateArgs unloadStateArgs = defaultStateArgsProvider.GetArgsOfType<UnloadStateArgs>();

        foreach (var sceneState in unloadStateArgs.UnloadStates)
        {
            var args = sceneState.GetArgsOfType<SceneStateArgs>();

            // The loaded check uses the default name with no level suffix, so a level-considering
            // state matches only if its scene is loaded under that bare name.
            if (SceneLoader.isLoadedScene(args.SceneDefaultName.ToString()))
                await await args.SceneStateController?.OnUnloadingScene(sceneState, args.OverlayScene, args.OverlaySceneName);
        }
    }

    public override System.Collections.Generic.HashSet<Type> GetRequiredArgTypes()
    {
        var argTypes = new System.Collections.Generic.HashSet<Type>();       
        // Declares UnloadStateArgs as the args type that Execute reads.
        argTypes.Add(typeof(UnloadStateArgs));
        return argTypes;
    }
}

public class UnloadStateArgs : IStateArgs
{
    /// <summary>
    /// The states to unload, processed in array order.
    /// </summary>
    public SceneState[] UnloadStates;
}
