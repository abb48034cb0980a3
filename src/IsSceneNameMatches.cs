/*
 * Condition on a scene load request that passes when the requested scene name starts with the name
 * in LoadingSceneArgs. A mismatch fails without logging, unlike the loaded and unloaded variants.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsSceneNameMatches", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsSceneNameMatches", order = 1)]
public class IsSceneNameMatches : StateMachine.Condition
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
        // The as cast expects a RequestLoadSceneEvent and yields null for other event types.
        var sceneLoadingEvent = stateMachineEvent as RequestLoadSceneEvent;
        LoadingSceneArgs loadingSceneArgs = MaybeExtractArgsFromProviders<LoadingSceneArgs>(defaultStateArgsProvider, overrideArgsProvider);

        // The prefix test works on enum name strings, so args naming a scene also accept any
        // requested name that extends it.
        if (sceneLoadingEvent.LoadSceneName.ToString().StartsWith(loadingSceneArgs.SceneName.ToString()))
        {
            return true;
        }
        return false;
    }
}
