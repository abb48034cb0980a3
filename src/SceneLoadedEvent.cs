/*
 * Event reporting a finished scene load, carrying the SceneName that the name conditions test.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class SceneLoadedEvent : IStateMachineEvent
{
    public SceneName SceneName;
    public SceneLoadedEvent(SceneName sceneName)
    {
        this.SceneName = sceneName;
    }
}
