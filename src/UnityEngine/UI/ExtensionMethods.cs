/*
 * Adds RectTransform helpers. One builds a world-space Rect from the bottom-left and top-right
 * corners; the other tests whether the mouse, projected through the main camera, lies inside it.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public static class ExtensionMethods
    {
        public static Rect GetGlobalPosition(this RectTransform rectTransform)
        {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
        }

        public static bool isMouseOverUI(this RectTransform rectTransform)
        {
            return rectTransform.GetGlobalPosition().Contains(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }
}
