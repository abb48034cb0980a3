/*
 * Turns left mouse button input into click events. Update polls the button each frame, stores a
 * ClickData on press, and on release completes it with the release position, time and a UI check
 * before raising OnClick. A static click zone can filter input out. Static helpers let other code
 * raise OnClick or OnDoubleClick directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickDetector : MonoBehaviour
{
    [SerializeField]
    private float maxDistance = 20f;

    private ClickData currentClick;
    public static RectTransform ClickZone;

    /// <summary>
    /// Starting each event with an empty handler lets it be invoked with no subscribers and no null
    /// check.
    /// </summary>
    public static event System.Action<ClickData> OnClick = (ClickData a) => { };
    public static event System.Action<ClickData> OnDoubleClick = (ClickData a) => { };

    private void Awake()
    {
    }

    protected virtual ClickState GetClickState()
    {
        // With a click zone set, a failed zone check makes every state read as None, so no press
        // or release is seen that frame.
        if (ClickZone != null && !ClickZone.isMouseOverUI())
        {
            return ClickState.None;
        }
        // Down is checked before Up and Pressed, so the frame the button goes down always reports
        // Down.
        if (Input.GetMouseButtonDown(0))
        {
            return ClickState.Down;
        }

        if (Input.GetMouseButtonUp(0))
        {
            return ClickState.Up;
        }

        if (Input.GetMouseButton(0))
        {
            return ClickState.Pressed;
        }

        return ClickState.None;
    }

    protected virtual Vector2 GetClickPosition() {
        return Input.mousePosition;
    }

    private void Update()
    {
        var clickState = GetClickState();

        var time = Time.realtimeSinceStartup;

        if (clickState == ClickState.Down)
        {
            currentClick = new ClickData(GetClickPosition(), time);
        }

        if (clickState == ClickState.Up)
        {
            // A release with no stored press raises nothing, such as one pressed while outside the
            // click zone. Clearing afterwards keeps one press from producing two clicks.
            if (currentClick != null)
            {
                currentClick.End(GetClickPosition(), Time.realtimeSinceStartup, isOverUI());

                OnClick(currentClick);
                currentClick = null;
            }
        }
    }

   public static bool isOverUI()
    {
        // True only when the pointer is over a UI object and some object is currently selected.
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null;
    }

    public static void SendOnClick(ClickData data)
    {
        OnClick(data);
    }

    public static void SendOnDoubleClick(ClickData data)
    {
        OnDoubleClick(data);
    }
}
