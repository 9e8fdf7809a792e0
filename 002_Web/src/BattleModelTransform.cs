/*
 * Wraps a battle model's prefab hierarchy. It resolves fixed child paths to transforms once in the
 * constructor and fetches the sprite renderer and shadow center through cached finders. It also
 * derives the character image's scaled half-size and a Y used for scaling, and sums the local Z
 * offsets down the ChaOffset chain. Every path assumes the prefab keeps the hierarchy spelled out
 * in the constants.
 */
using UnityEngine;
using starling;

public class BattleModelTransform {
    public const string settingPath_ = "Setting/";
    public const string topPath_ = "Setting/Top/";
    public const string animScalePath_ = "Setting/Top/AnimScale/";
    public const string shaCenterPath_ = "Setting/Top/AnimScale/ChaGroup/ShadowOffset/ShadowBottomOffset/ShadowBottom/ShadowBottomInvOffset/ShadowCenter/";
    public const string shaInvScalePath_ = "Setting/Top/AnimScale/ChaGroup/ShadowOffset/ShadowBottomOffset/ShadowBottom/ShadowBottomInvOffset/ShadowCenter/ShadowAnimInvScale/";
    public const string shaImgScalePath_ = "Setting/Top/AnimScale/ChaGroup/ShadowOffset/ShadowBottomOffset/ShadowBottom/ShadowBottomInvOffset/ShadowCenter/ShadowAnimInvScale/ShadowSpriteScale/";
    public const string shaImgPath_ = "Setting/Top/AnimScale/ChaGroup/ShadowOffset/ShadowBottomOffset/ShadowBottom/ShadowBottomInvOffset/ShadowCenter/ShadowAnimInvScale/ShadowSpriteScale/Shadow/";
    public const string charaOffsetPath_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/";
    public const string charaCenterPath_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/";
    public const string charaInvScalePath_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/";
    public const string charaImgScalePath_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/";
    public const string charaImgPath_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/Cha";
    public const string posFrontPath_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/PosFront";
    public const string posHpPath_ = "Setting/Top/AnimScale/PosHp";
    /// <summary>
    /// D2 pads the index to two digits, so index 3 becomes "PosEffect03".
    /// </summary>
    public const string posEffectPathFormat_ = "Setting/Top/AnimScale/ChaGroup/ChaOffset/PosEffect{0:D2}";

    public const string actionEffectPath_ = "ActionEffectHolder";
    public const string hitEffectPath_ = "HitEffectHolder";
    public const string bulletEffectPath_ = "BulletEffectHolder";
    public const string abnormalEffectPath_ = "AbnormalEffectHolder";
    public const string abnormalBulletEffectPath_ = "AbnormalBulletEffectHolder";

    /// <summary>
    /// The constructor looks up exactly this many PosEffectNN slots.
    /// </summary>
    public const int abnormalStateIconNum = 4;

    public Transform Front { get; private set; }
    public Transform Hp { get; private set; }
    public Transform CharaImageScale { get; private set; }
    public Transform SettingPos { get; private set; }
    public Transform[] AbnormalStateIcon { get; private set; }

    public Transform Tr { get; private set; }

    public SpriteRenderer CharaSpriteRenderer {
        get {
            return charaImage_.GetComponent(Tr);
        }
    }

    public Vector3 CharaImageHalfSize {
        get {
            // The sprite's bounds extents are already half-sizes, and they are scaled
            // component-wise by ChaSpriteScale. For example, extents (1, 2, 0) at scale (2, 2, 1)
            // give (2, 4, 0).
            return Vector3.Scale(CharaImage.bounds.extents, CharaImageScale.localScale);
        }
    }

    public Sprite CharaImage {
        get {
            return CharaSpriteRenderer.sprite;
        }
    }

    public float VirtualPosYForScale {
        get {
            // The root Y minus the scaled half-height is the Y of the image's lower edge when the
            // image is centered on the root, and the settable offset shifts it.
            return Tr.position.y - CharaImageHalfSize.y + VirtualPosYOffsetForScale;
        }
    }

    /// <summary>
    /// The value can be set from outside but read only through VirtualPosYForScale.
    /// </summary>
    public float VirtualPosYOffsetForScale { private get; set; }

    private float localPosZOffset_;
    public Transform ShadowPos {
        get {
            return shadowPos_.I(Tr);
        }
    }
    private CachedComponentFinder<SpriteRenderer> charaImage_ = new CachedComponentFinder<SpriteRenderer>(charaImgPath_);
    private CachedTransformFinder shadowPos_ = new CachedTransformFinder(shaCenterPath_);

    public float LocalPosZOffset {
        get {
            return localPosZOffset_;
        }
    }

    public BattleModelTransform(Transform parent) {
        Tr = parent;
        SettingPos = parent.Find(settingPath_);
        Front = parent.Find(posFrontPath_);
        Hp = parent.Find(posHpPath_);
        CharaImageScale = parent.Find(charaImgScalePath_);
        AbnormalStateIcon = new Transform[abnormalStateIconNum];
        for (var i = 0; i < abnormalStateIconNum; i++) {
            // Transform.Find returns null for a missing slot, so entries of this array can be
            // null.
            AbnormalStateIcon[i] = parent.Find(string.Format(posEffectPathFormat_, i));
        }

        // LocalPosのZ座標をオフセット分調整する
        localPosZOffset_ = 0f;
        // This requires ChaOffset to exist. Starting from it, the loop walks repeatedly into child
        // 0 down to a leaf and adds each child's local Z; ChaOffset's own Z is not included.
        var offsetTrans = parent.Find(charaOffsetPath_);
        while (offsetTrans.childCount > 0) {
            // Only the first child is followed at each level, so sibling order in the prefab
            // decides which branch is summed.
            offsetTrans = offsetTrans.GetChild(0);
            localPosZOffset_ += offsetTrans.transform.localPosition.z;
        }
    }
}
