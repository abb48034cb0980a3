/*
 * Condition that passes when a SceneLoadedEvent's scene name begins with the scene name in the
 * supplied LoadedSceneArgs, and otherwise logs a warning and fails.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsLoadedSceneNameMatches", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsLoadedSceneNameMatches", order = 1)]
public class IsLoadedSceneNameMatches : StateMachine.Condition
{
    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>()
        {
            typeof(LoadedSceneArgs),
        };
    }

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        // The as cast expects a SceneLoadedEvent and yields null for any other event type.
        var sceneLoadedEvent = stateMachineEvent as SceneLoadedEvent;
        LoadedSceneArgs loadedSceneArgs = MaybeExtractArgsFromProviders<LoadedSceneArgs>(defaultStateArgsProvider, overrideArgsProvider);

        // Both enum values are compared as name strings by prefix, so args naming a hypothetical
        // Foo also match a loaded name Foo2.
        if (sceneLoadedEvent.SceneName.ToString().StartsWith(loadedSceneArgs.SceneName.ToString()))
        {
            return true;
        }
        else
        {
            Debug.LogWarning($"Name {sceneLoadedEvent.SceneName} not Satisfied");
            return false;
        }
    }
}
