using UnityEngine;

/// <summary>
/// Shows or hides a draggable frame in response to the suspend hooks and fades its sprite while it
/// is dragged. The object becomes active only on PopUpUnsuspend and Unsuspend; every other hook
/// deactivates it. OnDrag and OnReturn set a target alpha that Update eases toward each frame.
/// </summary>
public class DraggableFrameVisibilityController : Suspendable
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    public override void HideSuspend()
    {
        gameObject.SetActive(false);
    }

    public override void HideUnsuspend()
    {
        gameObject.SetActive(false);
    }

    public override void PopUpSuspend()
    {
        gameObject.SetActive(false);
    }

    public override void PopUpUnsuspend()
    {
        gameObject.SetActive(true);
    }

    public override void Suspend()
    {
        gameObject.SetActive(false);
    }

    public override void Unsuspend()
    {
        gameObject.SetActive(true);
    }

    private float targetAlpha = 1;
    [SerializeField] private float speed = 4;

    public void OnDrag()
    {
        targetAlpha = 0;
    }

    public void OnReturn()
    {
        targetAlpha = 1;
    }

    /// <summary>
    /// Each frame moves alpha a fraction speed*deltaTime of the way to the target: at speed 4 and
    /// 60 fps that is about 6.7% of the remaining gap, so the fade slows as it nears the target,
    /// and a frame with speed*deltaTime of 1 or more jumps straight to it.
    /// </summary>
    void Update()
    {
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
            Mathf.Lerp(spriteRenderer.color.a, targetAlpha, speed * Time.deltaTime));
    }
}
