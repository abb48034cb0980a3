/*
 * Shows a goal sprite and a second copy of it used as a progress bar, whose visible part is set by
 * a sprite mask that rises as progress grows. Awake sets the goal material's _EffectAmount float
 * to 1. SetImage copies the sprite and target transform onto both renderers, stores the texture
 * height in units, and parks the mask at the 0 percent position. SetGoalProgress only stores a
 * target fraction. Update then eases the mask's y toward that fraction each frame, so the bar
 * moves gradually rather than jumping.
 */
using UnityEngine;

public class GrayscaleLevelGoalImage : MonoBehaviour 
{
    [SerializeField] SpriteRenderer goalSprite;
    [SerializeField] SpriteRenderer goalSpriteProgressBar;
    [SerializeField] SpriteMask goalSpriteProgressBarMask;
    public ParticleSystem particles;
    public float speed = 2;

    private float targetFullTextureHeight;
    private float targetPercentage;

    private void Awake()
    {
        goalSprite.material.SetFloat("_EffectAmount", 1);
    }

    public void SetGoalProgress(int collected, int required)
    {
        // Multiplying by 1f forces float division, so 3 of 4 gives 0.75 rather than integer 0. A
        // required of 0 gives infinity, or NaN when collected is also 0.
        targetPercentage = (collected * 1f) / required;
    }    

    public void SetImage(Sprite sprite, Transform targetTransform)
    {
        UpdateSpriteRenderer(goalSprite, sprite, targetTransform);
        UpdateSpriteRenderer(goalSpriteProgressBar, sprite, targetTransform);
        // Pixel sizes are divided by 100 to get units, so a 256-pixel-wide texture gives width
        // 2.56. The height starts at 0.
        goalSpriteProgressBar.size = new Vector2(sprite.texture.width / 100f, 0);
        // Stored in unscaled units; UpdateProgressBarSprite and Update multiply it by the bar's y
        // scale.
        targetFullTextureHeight = sprite.texture.height / 100f;
        UpdateProgressBarSprite();        
    }

    /// <summary>
    /// Local position, rotation and scale are copied, so the renderer lines up with the target only
    /// when both share the same parent space.
    /// </summary>
    private void UpdateSpriteRenderer(Renderer spriteRenderer, Sprite sprite, Transform targetTransform)
    {
        if (spriteRenderer is SpriteRenderer)
            (spriteRenderer as SpriteRenderer).sprite = sprite;
        if (spriteRenderer is SpriteMask)
            (spriteRenderer as SpriteMask).sprite = sprite;
        spriteRenderer.transform.localPosition = targetTransform.localPosition;
        spriteRenderer.transform.localRotation = targetTransform.localRotation;
        spriteRenderer.transform.localScale = targetTransform.localScale;
    }    

    private void UpdateProgressBarSprite()
    {
        var targetLocalScale = goalSpriteProgressBar.transform.localScale;
        var targetLocalPosition = goalSpriteProgressBar.transform.localPosition;
        // Puts the mask half the scaled texture height below the bar, which is the 0 percent
        // position. For example, height 2.56 at scale 1 sits 1.28 below. Abs keeps a flipped scale
        // moving the mask down.
        targetLocalPosition.y -= targetFullTextureHeight / 2 * Mathf.Abs(goalSpriteProgressBar.transform.localScale.y);
        goalSpriteProgressBarMask.transform.localPosition = targetLocalPosition;
    }

    private void Update()
    {
        var sourcePosition = goalSpriteProgressBarMask.transform.localPosition.y;
        // 0 percent maps to minus half the scaled height and 100 percent to plus half, from the
        // bar's own position. For example, height 4 at scale 1 and 75 percent gives 1 above it.
        var targetPosition = goalSpriteProgressBar.transform.localPosition.y + targetFullTextureHeight * (targetPercentage - 0.5f) * Mathf.Abs(goalSpriteProgressBar.transform.localScale.y);
        // Lerp moves a deltaTime times speed share of the remaining gap each frame. With speed 2
        // at 60 frames per second, that is about 3.3 percent per frame. The mask's x is kept.
        goalSpriteProgressBarMask.transform.localPosition = new Vector2(goalSpriteProgressBarMask.transform.localPosition.x, Mathf.Lerp(sourcePosition, targetPosition, Time.deltaTime * speed));
    }
}
