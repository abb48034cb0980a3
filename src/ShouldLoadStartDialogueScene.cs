/*
 * Condition checked on a scene load, with three requirements. Dialogue mode must be PreLevel, the
 * loaded scene name must start with one of the listed names, and an addressable start-dialogue
 * asset must exist for the current level index. The asset is loaded synchronously only to test
 * that it exists, then released at once, and any exception during that check counts as no
 * dialogue.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;


[CreateAssetMenu(fileName = "ShouldLoadStartDialogueScene", menuName = "ScriptableObjects/SceneStateMachine/Conditions/ShouldLoadStartDialogueScene", order = 1)]
public class ShouldLoadStartDialogueScene : StateMachine.Condition
{
    /// <summary>
    /// Args listing the scene name prefixes checked against the loaded scene.
    /// </summary>
    public class SceneNameListArgs : IStateArgs
    {
        public List<SceneName> sceneNames;
    }
    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>()
        {
            typeof(SceneNameListArgs),
        };
    }

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var sceneLoadedEvent = stateMachineEvent as SceneLoadedEvent;
        SceneNameListArgs sceneNameListArgs = MaybeExtractArgsFromProviders<SceneNameListArgs>(defaultStateArgsProvider, overrideArgsProvider);

        bool isLoadedPuzzleScene = false;
        // Stops at the first prefix that matches, and an empty list leaves the flag false.
        foreach (var sceneName in sceneNameListArgs.sceneNames)
        {
            if (sceneLoadedEvent.SceneName.ToString().StartsWith(sceneName.ToString()))
            {
                isLoadedPuzzleScene = true;
                break;
            }
        }

        // The non-short-circuit & gives the same result as && here, because both sides are plain
        // values already computed.
        if (GlobalPlayerDataProvider.getInstance().DialogueMode == DialogueMode.PreLevel & isLoadedPuzzleScene)
        {
            // The level index is padded to at least two digits, so 3 becomes 03 and 12 stays 12.
            var path = $"Assets/Dialog/Start_Dialogue_LV_{GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex:00}.asset";
            
            try
            {
                var handle = Addressables.LoadAssetAsync<DialogueData>(path);
                // WaitForCompletion blocks until the load ends, and a null result counts as no
                // dialogue. The handle is released before returning either way.
                bool hasDialogue = handle.WaitForCompletion() != null;
                Addressables.Release(handle);
                return hasDialogue;
            }
            catch
            {
                // A load that throws, for example for a missing key, is treated as no dialogue.
                return false;
            }
        }
        return false;
    }
}
