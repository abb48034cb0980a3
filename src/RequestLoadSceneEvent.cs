/*
 * Event requesting a scene load, with an optional overlay scene name that defaults to
 * SceneName.Undefined.
 */
using StateMachine;

public class RequestLoadSceneEvent : IStateMachineEvent
{
    public SceneName LoadSceneName;
    public SceneName OverlayScreenName;
    public RequestLoadSceneEvent(SceneName loadSceneName, SceneName overlayScreenName = SceneName.Undefined)
    {
        this.LoadSceneName = loadSceneName;
        this.OverlayScreenName = overlayScreenName;
    }
}
