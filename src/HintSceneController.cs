using EventSystem;
using UnityEngine;

/// <summary>
/// Suspend and Unsuspend do nothing here; every hide and pop-up variant forwards to them, so a
/// subclass overrides just those two.
/// </summary>
public class HintSceneController : Suspendable
{
    protected Camera uiCamera;
    protected HintsSpawner hintsSpawner;

    protected void Awake()
    {
        // Only the spawner and camera here: a subclass's Init runs when its scene is ready for it.
        hintsSpawner = HintsSpawner.Instance;
        uiCamera = Camera.main;
    }

    /// <summary>
    /// Takes the shared spawner, creating it on first use.
    /// </summary>
    public virtual void Init(Camera camera)
    {
        hintsSpawner = HintsSpawner.Instance;
        uiCamera = camera;
    }
    
    public override void Suspend()
    {
    }

    public override void Unsuspend()
    {
    }

    public override void HideSuspend()
    {
        Suspend();
    }

    public override void HideUnsuspend()
    {
        Unsuspend();
    }

    public override void PopUpSuspend()
    {
        Suspend();
    }

    public override void PopUpUnsuspend()
    {
        Unsuspend();
    }
}
