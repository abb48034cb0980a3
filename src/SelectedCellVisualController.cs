using UnityEngine;

public class SelectedCellVisualController : MonoBehaviour
{
    [SerializeField] private Animator visual;

    private Vector3? pendingPosition;

    private const string visibleKey = "Visible";

    /// <summary>
    /// While the frame is visible, a new selection hides it first and keeps the position as
    /// pending; UpdatePosition later moves it and shows it again. Clearing the selection drops it.
    /// </summary>
    public void SetActive(bool value, Vector3 worldPosition = default(Vector3))
    {
         bool lastValue = visual.GetBool(visibleKey);

        if (!value)
        {
            pendingPosition = null;
        }
        if (value)
        {
            if(lastValue)
            {
                pendingPosition = worldPosition;
            }
            else
            {
                visual.transform.position = worldPosition;
            }
        }

        if (lastValue && value)
        {
            visual.SetBool(visibleKey, false);
        }
        else
        {
            visual.SetBool(visibleKey, value);
        }
    }

    /// <summary>
    /// Does nothing unless a selection arrived while the frame was visible.
    /// </summary>
    public void UpdatePosition()
    {
        if(pendingPosition!=null)
        {
            visual.transform.position = (Vector3)pendingPosition;
            visual.SetBool(visibleKey, true);
            pendingPosition = null;
        }
    }
}
