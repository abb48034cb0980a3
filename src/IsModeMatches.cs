/*
 * Condition that passes when the player's current game type in global user data equals the
 * GameType in the supplied LoadedModeSceneArgs, and otherwise logs a warning and fails.
 * LoadedModeSceneArgs is the only arg type it declares.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsModeMatches", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsModeMatches", order = 1)]
public class IsModeMatches : Condition
{

    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>()
        {
            typeof(LoadedModeSceneArgs)
        };
    }

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        // Arguments are looked up in both the default and the override providers.
        LoadedModeSceneArgs loadedSceneArgs = MaybeExtractArgsFromProviders<LoadedModeSceneArgs>(defaultStateArgsProvider, overrideArgsProvider);

        if (GlobalPlayerDataProvider.getInstance().globalUserData.gameType == loadedSceneArgs.GameType)
        {
            return true;
        }
        else
        {
            Debug.LogWarning($"Mode {loadedSceneArgs.GameType} not Satisfied");
            return false;
        }
    }
}

/// <summary>
/// Argument payload naming the game type a transition expects, read by IsModeMatches.
/// </summary>
public class LoadedModeSceneArgs : IStateArgs
{
    public UserData.GameType GameType;
}
