/*
 * Shows a sprite on a fullscreen canvas with a logo at a given anchored position. The Canvas is
 * cached in Awake, so ShowImage relies on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class FullscreenImageCanvasManager : MonoBehaviour
{
    [SerializeField]
    private Image image;
    private Canvas canvas;
    [SerializeField]
    private RectTransform logoRoot;

    private void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    public void ShowImage(Sprite sprite, Vector2 logoPosition)
    {
        image.sprite = sprite;
        canvas.enabled = true;
        logoRoot.anchoredPosition = logoPosition;
    }
}
