/*
 * Gives scene objects simple methods that turn load requests into events for the shared scene
 * state machine. The machine is fetched in Awake, so every send method needs Awake to have run
 * first. A load request names a target scene and an overlay scene, where Undefined means no
 * overlay. The target comes from the method's arguments, from the serialized SceneLoadEventInfo,
 * from the player's game type, or from the previous state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using StateMachine;
using TypeReferences;

[Serializable]
public class SceneLoadEventInfo
{
    public SceneName LoadSceneName;
    public SceneName OverlayScreenName;
}

public class SceneLoadEventSender : MonoBehaviour
{
    [Inherits(typeof(IStateMachineEvent))]
    public TypeReference sendEvent;

    [SerializeField]
    SceneLoadEventInfo sceneLoadEventInfo;

    SceneStateMachine stateMachine;

    UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    void Awake()
    {
        stateMachine = SceneStateMachineObject.Instance.StateMachine;
    }

    public void SendEvent()
    {
        // Only the two event types checked here are sent; any other chosen type logs an error and
        // sends nothing.
        if (sendEvent.Type == typeof(RequestRestartGameplayEvent))
        {
            stateMachine.ReceiveEvent(new RequestRestartGameplayEvent());
            return;
        }else if (sendEvent.Type == typeof(RequestLoadBookScreenEvent))
        {
            stateMachine.ReceiveEvent(new RequestLoadBookScreenEvent());
            return;
        }

        Debug.LogError("sendEvent not recognized");
    }

    public void LoadGameplayOrMenuScene()
    {
        // Adventure games go to the main menu, and every other game type goes straight to the
        // gameplay scene.
        if (userData.gameType == UserData.GameType.Adventure)
        {
            stateMachine.ReceiveEvent(new RequestLoadSceneEvent(SceneName.MainMenu, SceneName.Undefined));
        }
        else
        {
            stateMachine.ReceiveEvent(new RequestLoadSceneEvent(SceneName.GameplayScene, SceneName.Undefined));
        }
    }

    public void LoadInfinityMode()
    {
        // The game type is written to the shared user data first, so it is already set when the
        // request is sent.
        userData.gameType = UserData.GameType.InfinityMode;
        LoadScene(SceneName.GameplayScene, SceneName.Undefined);
    }

    public void LoadScene(SceneName loadSceneName, SceneName overlayScreenName = SceneName.Undefined)
    {
        stateMachine.ReceiveEvent(new RequestLoadSceneEvent(loadSceneName, overlayScreenName));
    }

    public void LoadScene(UnityAction call)
    {
        // The callback runs before the request is sent.
        call.Invoke();
        stateMachine.ReceiveEvent(new RequestLoadSceneEvent(sceneLoadEventInfo.LoadSceneName, sceneLoadEventInfo.OverlayScreenName));
    }

    public void LoadScene()
    {
        stateMachine.ReceiveEvent(new RequestLoadSceneEvent(sceneLoadEventInfo.LoadSceneName, sceneLoadEventInfo.OverlayScreenName));
    }

    public void LoadPopUp()
    {
        stateMachine.ReceiveEvent(new RequestLoadSceneEvent(
            SceneName.PopUp,
            SceneName.AdditivePopUpScreen
        ));
    }

    public void UnloadPopUp()
    {
        // Requests the previous state's scene again, with the pop-up overlay; the previous state
        // must be a SceneState holding SceneStateArgs, or this throws.
        var prevState = stateMachine.Implementation.PrevState as SceneState;
        var prevScene = prevState.GetArgsOfType<SceneStateArgs>().SceneDefaultName;

        stateMachine.ReceiveEvent(new RequestLoadSceneEvent(
            prevScene, 
            SceneName.AdditivePopUpScreen)
        );
    }
}
