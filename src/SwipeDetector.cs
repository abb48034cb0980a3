using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reports a swipe once a press has moved far enough from where it started, before the release,
/// with the direction of the longer axis.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
    [SerializeField]
    private float minDistanceForSwipe = 20f;

    private Vector2 startPosition;
    private bool isTracking;

    public static RectTransform ClickZone;
    public static SwipeData LastSwipeData;

    public static event System.Action<SwipeData> OnSwipe = (SwipeData a) => { };

    private void Update()
    {
        // Outside a set click zone, input reads as no swipe.
        if (ClickZone != null && !ClickZone.isMouseOverUI())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            isTracking = true;
        }

        if (isTracking && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            DetectSwipe(Input.mousePosition);
        }

        if (Input.GetMouseButtonUp(0))
        {
            isTracking = false;
        }
    }

    private void DetectSwipe(Vector2 endPosition)
    {
        Vector2 delta = endPosition - startPosition;
        if (delta.magnitude < minDistanceForSwipe)
        {
            return;
        }

        // One press gives at most one swipe.
        isTracking = false;

        SwipeDirection direction;
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            direction = delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
        }
        else
        {
            direction = delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
        }

        LastSwipeData = new SwipeData
        {
            StartPosition = startPosition,
            EndPosition = endPosition,
            Direction = direction
        };
        OnSwipe(LastSwipeData);
    }
}
