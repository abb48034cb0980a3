/*
 * Makes a configured state's scene the active Unity scene and, by default, raises a
 * SceneLoadedEvent for it. The scene is found through the SceneStateArgs of the state named in
 * SetActiveStateArgs.
 */
using System;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "SetActiveState", menuName = "ScriptableObjects/SceneStateMachine/Operations/SetActiveState", order = 1)]
public class SetActiveState : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var setActiveStateArgs = defaultStateArgsProvider.GetArgsOfType<SetActiveStateArgs>();
        SceneStateArgs newSceneStateArgs = setActiveStateArgs.ActivateSceneState.GetArgsOfType<SceneStateArgs>();

        // If the SceneStateArgs or their scene name is missing, both steps are skipped.
        if (newSceneStateArgs?.SceneName != null)
        {
            // SetActiveScene is called only for a loaded scene, but the event below is still sent
            // when the scene is not loaded.
            if(SceneLoader.isLoadedScene(newSceneStateArgs.SceneName))
                UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(newSceneStateArgs.SceneName ?? ""));

            if (setActiveStateArgs.NeedSendLoadedEvent)
            {
                // The event carries SceneDefaultName, not the SceneName used above to find the
                // scene.
                var sceneLoadedEvent = new SceneLoadedEvent(newSceneStateArgs.SceneDefaultName);
                stateSwitcher.ReceiveEvent(sceneLoadedEvent);
            }
        }
    }

    public override System.Collections.Generic.HashSet<Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
            {
                typeof(SetActiveStateArgs),
            };
    }
}

public class SetActiveStateArgs : IStateArgs
{
    public SceneState ActivateSceneState;
    /// <summary>
    /// Defaults to true, so the event is sent unless it is switched off.
    /// </summary>
    public bool NeedSendLoadedEvent = true;
}
