/*
 * Event reporting a scene unload, carrying the SceneName that IsUnloadedSceneNameMatches tests.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class SceneUnloadedEvent : IStateMachineEvent
{
    public SceneName SceneName;
    public SceneUnloadedEvent(SceneName sceneName)
    {
        this.SceneName = sceneName;
    }
}
