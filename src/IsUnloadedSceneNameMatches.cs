/*
 * Unload counterpart of the loaded-scene check. It passes when a SceneUnloadedEvent's name starts
 * with the name in LoadedSceneArgs, and otherwise logs a warning and fails. It reads the same
 * LoadedSceneArgs type the loaded check uses.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;


[CreateAssetMenu(fileName = "IsUnloadedSceneNameMatches", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsUnloadedSceneNameMatches", order = 1)]
public class IsUnloadedSceneNameMatches : StateMachine.Condition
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
        // The as cast expects a SceneUnloadedEvent and yields null for any other event type.
        var sceneUnloadedEvent = stateMachineEvent as SceneUnloadedEvent;
        LoadedSceneArgs loadedSceneArgs = MaybeExtractArgsFromProviders<LoadedSceneArgs>(defaultStateArgsProvider, overrideArgsProvider);

        // A prefix match on enum name strings, so args naming Foo also accept an unloaded Foo2.
        if (sceneUnloadedEvent.SceneName.ToString().StartsWith(loadedSceneArgs.SceneName.ToString()))
        {
            return true;
        }
        else
        {
            Debug.LogWarning($"Name {sceneUnloadedEvent.SceneName} not Satisfied");
            return false;
        }
    }
}
