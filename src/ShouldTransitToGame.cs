/*
 * Condition on a scene load request that passes only when two things hold. The requested scene
 * name must start with the LoadingSceneArgs name, and the current global dialogue mode must equal
 * the one in DialogueModeArgs.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;


[CreateAssetMenu(fileName = "ShouldTransitToGame", menuName = "ScriptableObjects/SceneStateMachine/Conditions/ShouldTransitToGame", order = 1)]
public class ShouldTransitToGame : StateMachine.Condition
{
    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>()
        {
            typeof(LoadingSceneArgs),
            typeof(DialogueModeArgs),
        };
    }

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        // The as cast expects a RequestLoadSceneEvent, and other event types give null.
        var sceneLoadingEvent = stateMachineEvent as RequestLoadSceneEvent;
        LoadingSceneArgs loadingSceneArgs = MaybeExtractArgsFromProviders<LoadingSceneArgs>(defaultStateArgsProvider, overrideArgsProvider);
        if (sceneLoadingEvent.LoadSceneName.ToString().StartsWith(loadingSceneArgs.SceneName.ToString()))
        {
            // DialogueModeArgs is read only after the name has matched.
            DialogueModeArgs dialogueModeArgs = MaybeExtractArgsFromProviders<DialogueModeArgs>(defaultStateArgsProvider, overrideArgsProvider);
            return GlobalPlayerDataProvider.getInstance().DialogueMode == dialogueModeArgs.dialogueMode;
        }
        return false;
    }
}
