/*
 * Same prefix test as IsSceneNameMatches under its own asset menu entry. It passes when the
 * RequestLoadSceneEvent's scene name starts with the LoadingSceneArgs name.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsSceneNameMatchesDebug", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsSceneNameMatchesDebug", order = 1)]
public class IsSceneNameMatchesDebug : StateMachine.Condition
{

    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>()
        {
            typeof(LoadingSceneArgs)
        };
    }

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        // The as cast expects a RequestLoadSceneEvent and gives null for other event types.
        var sceneLoadingEvent = stateMachineEvent as RequestLoadSceneEvent;
        LoadingSceneArgs loadingSceneArgs = MaybeExtractArgsFromProviders<LoadingSceneArgs>(defaultStateArgsProvider, overrideArgsProvider);

        // Enum names are compared as strings by prefix, so a longer requested name that begins
        // with the args name still passes.
        if (sceneLoadingEvent.LoadSceneName.ToString().StartsWith(loadingSceneArgs.SceneName.ToString()))
        {
            return true;
        }
        return false;
    }
}
