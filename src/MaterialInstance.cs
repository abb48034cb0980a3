/*
 * Gives an Image or SpriteRenderer its own copy of its material, so changes to the copy leave
 * other users of the shared material untouched. Copies are tagged with the (Instance) suffix, and
 * InstantiateMaterial skips any material already tagged, so repeated calls copy only once. The
 * copy is made either during editor validation or, when InstantiateOnAwake is set, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialInstance : MonoBehaviour
{
    public const string INSTANCE_NAME = "(Instance)";
    public bool InstantiateOnAwake;
    private Image Image => GetComponent<Image>();
    private SpriteRenderer SpriteRenderer => GetComponent<SpriteRenderer>();

    private void Awake()
    {
        if (InstantiateOnAwake) InstantiateMaterial();
    }

    public void OnValidate()
    {
        // With no scene path, copying is deferred to Awake instead of happening during validation.
        if (gameObject.scene.path == null) InstantiateOnAwake = true;
        if (InstantiateOnAwake) return;
        InstantiateMaterial();
    }

    public void InstantiateMaterial()
    {
        // The Image is checked first, and only one of the two components gets a copy per call.
        if (Image != null && Image?.material != null && !Image.material.name.Contains(INSTANCE_NAME))
        {
            InstantiateMaterialForImage();
            return;
        }
        if (SpriteRenderer != null && SpriteRenderer?.sharedMaterial != null && !SpriteRenderer.sharedMaterial.name.Contains(INSTANCE_NAME))
        {
            InstantiateMaterialForSpriteRenderer();
            return;
        }
    }

    public void InstantiateMaterialForImage()
    {
        Material material = Instantiate(Image.material);
        material.name += INSTANCE_NAME;
        Image.material = material;
    }

    public void InstantiateMaterialForSpriteRenderer()
    {
        // Copies and reassigns the shared material directly rather than going through the
        // renderer's material property.
        Material material = Instantiate(SpriteRenderer.sharedMaterial);
        material.name += INSTANCE_NAME;
        SpriteRenderer.sharedMaterial = material;
    }
}
