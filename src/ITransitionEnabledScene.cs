/*
 * Scene contract that combines state machine ownership with event sending and listening, and
 * exposes its suspendable objects, scene state controller and game object.
 */
using System.Collections.Generic;
using EventSystem;
using StateMachine;
using UnityEngine;

public interface ITransitionEnabledScene : IStateMachineOwner, IEventSender, IEventListener
{
    List<ISuspendable> GetISuspendableObjects();
    IEventListener GetEventListener();
    IEventSender GetEventSender();
    SceneStateController GetSceneStateController();
    GameObject GetGameObject();
}
