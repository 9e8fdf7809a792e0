/*
 * Tap guard drawn with an Image: Visible turns the Image on or off, and Transparent picks a fully
 * clear colour or black at alpha 100 of 255.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Image))]
public class Tapguard : TapguardBehaviour {

    [SerializeField]
    private bool transparent_;

    private CachedComponentFinder<Image> cachedImage_ = new CachedComponentFinder<Image>(string.Empty);



    /// <summary>
    /// 見た目の透明度をコントロールする
    /// </summary>
    public bool Transparent {
        get { return transparent_; }
        set { 
            transparent_ = value;
            // Setting the value reapplies the colour at once, so the change shows without waiting
            // for Awake.
            CachedImage.color = GuardColor;
        }
    }

    public override bool Visible {
        get { return CachedImage.enabled; }
        set { CachedImage.enabled = value; }
    }

    private Image CachedImage {
        get {return cachedImage_.GetComponent(transform);}
    }

    /// <summary>
    /// 見た目の透明度に合わせたガードカラーを返す
    /// </summary>
    private Color GuardColor {
        get { return Transparent ? Color.clear : (Color)new Color32(0, 0, 0, 100); }
    }

    protected override void Awake()
    {
        base.Awake();
        // The base Awake hides the guard first; this then applies the colour that matches the
        // serialized transparent_ value.
        CachedImage.color = GuardColor;
    }
}
