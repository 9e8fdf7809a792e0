/*
 * On Start, gives an Image or SpriteRenderer its own copy of a masking material and sets that
 * copy's main and mask textures from base_ and mask_. OnDestroy destroys the copy.
 */
using starling;
using UnityEngine;
using UnityEngine.UI;

public class SplitAlphaSprite : MonoBehaviour
{
    public Texture base_;
    public Texture mask_;

    static CachedObject<Material> uiMaterialBase_ =
        new CachedObject<Material>("_Common/" + "UISpriteWithMask", ResourceLoader.DataFolder.Root);
    
    static CachedObject<Material> materialBase_ =
        new CachedObject<Material>("_Common/" + "SpriteWithMask", ResourceLoader.DataFolder.Root);

    Material material_;

    // Use this for initialization
    void Start()
    {
        var image = GetComponent<Image>();
        if(image != null)
        {
            // Instantiate makes a per-object copy, so setting textures below leaves the shared
            // cached material unchanged.
            material_ = Instantiate(uiMaterialBase_.I);
            image.material = material_;
        }

        var sprite = GetComponent<SpriteRenderer>();
        if(sprite != null)
        {
            material_ = Instantiate(materialBase_.I);
            sprite.material = material_;
        }

        material_.SetTexture("_MainTex", base_);
        material_.SetTexture("_MaskTex", mask_);
    }

    void OnDestroy()
    {
        Destroy(material_);
    }
}
