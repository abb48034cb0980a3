/*
 * Argument objects that carry a target scene and an optional overlay scene, plus extra options
 * used when loading a scene.
 */
using StateMachine;

public class SceneArgs : IStateArgs
{
    public SceneName SceneName;
    public SceneName OverlaySceneName;
}

public class LoadedSceneArgs : SceneArgs
{

}

public class LoadingSceneArgs : SceneArgs
{
    
}

public class LoadSceneArgs : SceneArgs
{
    public float OverrideSceneDepth;
    public ISuspendable.SuspendType PrevStateSuspendType;

    public bool IsHasLoadingScreen;
    public bool IsBackgroundLoading;
    public bool OnlyOneScene;
}
