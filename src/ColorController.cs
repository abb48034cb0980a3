/*
 * Keeps a SpriteRenderer and/or a Spine skeleton tinted with the public Color by rewriting their
 * color every frame, in edit mode too.
 */
using Spine.Unity;
using UnityEngine;

[ExecuteInEditMode]
public class ColorController : MonoBehaviour
{
    private Color color
    {
        get
        {
            // The sprite renderer takes precedence when both are present.
            if (spriteRenderer != null) return spriteRenderer.color;
            else if (skeleton != null) return new Color(skeleton.skeleton.R, skeleton.skeleton.G, skeleton.skeleton.B, skeleton.skeleton.A);
            else return Color.white;
        }
        set
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.color = value;
            }
            if (skeleton != null)
            {
                // The skeleton holds its tint as four separate channel values, so each one is
                // copied.
                skeleton.skeleton.R = value.r;
                skeleton.skeleton.G = value.g;
                skeleton.skeleton.B = value.b;
                skeleton.skeleton.A = value.a;
            }
        }
    }
    public Color Color = Color.white;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private SkeletonAnimation skeleton;

    private void Update()
    {
        color = Color;   
    }

    private void OnValidate()
    {
        // Fills the references from components on the same GameObject only when neither has been
        // set.
        if (spriteRenderer == null && skeleton == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            skeleton = GetComponent<SkeletonAnimation>();
        }
    }
}
