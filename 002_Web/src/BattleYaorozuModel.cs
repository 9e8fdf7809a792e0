/*
 * An ally battle model. It adds a soul object that is visible only while its owner is dead,
 * matches the abnormal-effect holder's scale to the AnimScale node, and signals that the next
 * action is allowed once all command hits have finished.
 */
using UnityEngine;
using UniRx;
using starling;
using Random = UnityEngine.Random;

public class BattleYaorozuModel : BattleAvatarModel {
    private GameObject soulObject_;
    private Animator soulAnimator_;
    private CachedObject<GameObject> soulPrefab_ = new CachedObject<GameObject>("Character/_Common/Prefabs/Soul", ResourceLoader.DataFolder.Root);
    protected override void Awake()
    {
        base.Awake();
        // Passing false keeps the soul prefab's local transform relative to this model.
        soulObject_ = Instantiate(soulPrefab_.I, transform, false) as GameObject;
    }

    public override void Initialize(BattleAvatar<BattleAvatarModel> owner) {
        base.Initialize(owner);
        SetScale(owner);
    }

    private void SetScale(BattleAvatar<BattleAvatarModel> owner) {
        var top = transform.Find("Setting/Top/AnimScale/");
        // Z uses the absolute X scale, so a mirrored negative X flips the effect horizontally
        // without inverting its depth.
        AbnormalEffectHolder.transform.localScale = new Vector3(top.localScale.x, top.localScale.y, Mathf.Abs(top.localScale.x));
    }

    protected override void Update()
    {
        base.Update();

        // This runs every frame, so the soul follows revives as well as deaths.
        soulObject_.SetActive(Owner.IsDead);
    }

    public override void OnFinishAllCommandHit()
    {
        OnAllowNextAction.OnNext(Unit.Default);
    }
}
