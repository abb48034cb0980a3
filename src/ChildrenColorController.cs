/*
 * While updating is switched on, pushes the public Color onto a set of SpriteRenderers every
 * frame, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChildrenColorController : MonoBehaviour
{
    private Color color
    {
        get { return spriteRenderers.Length > 0 ? spriteRenderers[0].color : Color.white; }
        set { foreach (var spriteRenderer in spriteRenderers) spriteRenderer.color = value; }
    }
    public Color Color = Color.white;
    [SerializeField]
    private SpriteRenderer[] spriteRenderers;
    [SerializeField]
    private bool isUpdating;

    public void StartChangingColor()
    {
        if (spriteRenderers.Length == 0)
        {
            // Child renderers are collected only when the list is empty, so an assigned list is
            // kept.
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        }
        isUpdating = true;
    }

    public void StopChangingColor()
    {
        isUpdating = false;
    }

    private void Update()
    {
        if(isUpdating)
        {
            color = Color;
        }
    }
}
