/*
 * Controls one party slot on the map HUD: animated HP and SP bars with number labels, a character
 * icon button, and heal effects drawn at that icon. Update, called each frame, sets each bar's
 * maximum, animates it towards the owner's current value and pushes the shown integer into a
 * subject that rewrites the label only when the number changes. UpdateMaxValue snaps the bars
 * without animation. Tapping the icon opens the character detail window; a long press shows the
 * character's detail through MapHud.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using starling;
using TMPro;
using UniRx;

public class MapCharacterStatus 
{
    // hp,spバー制御する用
    private struct TextBar
    {
        public GradualBar gauge_;
        public TextMeshProUGUI text_;
    }

    public enum HealType
    {
        Hp,
        Sp,
        HpSpHeal,
    }

    private TextBar hp_;
    private TextBar sp_;
    private ExButton exButton_;

    private GameObject loopEffect_;

    /// <summary>
    /// Replaced in the constructor by the HP bar's own AnimationSec; SetDefaultCharaGuageSpeed
    /// restores both bars to it.
    /// </summary>
    private float defaultGaugeSpeed_ = 0.5f;

    /// <summary>
    /// Indexed by (int)HealType, so the order must stay Hp, Sp, HpSpHeal.
    /// </summary>
    private starling.CachedGameObject[] effectPrefabs_ = 
    {
        new starling.CachedGameObject("UiEffect/UiHealHpA", ResourceLoader.DataFolder.Effect),
        new starling.CachedGameObject("UiEffect/UiHealSpA", ResourceLoader.DataFolder.Effect),
        new starling.CachedGameObject("UiEffect/UiHealHpSpA", ResourceLoader.DataFolder.Effect),
    };
    private starling.CachedGameObject loopEffectPrefab_ = new starling.CachedGameObject("UiEffect/UiHealHpSpB", ResourceLoader.DataFolder.Effect);

    private bool isTutorialTouchEnable_ = true;

    /// <summary>
    /// DistinctUntilChanged on these subjects limits label writes to frames where the integer value
    /// differs.
    /// </summary>
    Subject<int> hpGaugeSubject_ = new Subject<int>();
    Subject<int> spGaugeSubject_ = new Subject<int>();

    public MapCharacterStatus(Transform parent, QuestCharacterData chara, bool isHelper)
    {
        Owner = chara;
        {
            var bar = parent.Find("BarHpSpPlayerHp");
            hp_.gauge_ = bar.GetComponentInChildren<GradualBar>();
            hp_.gauge_.Initialize(Owner.Hp, Owner.MaxHp , Interp.Type.EaseOut , false);
            hp_.text_ = bar.GetComponentInChildren<TextMeshProUGUI>();
        }
        {
            var bar = parent.Find("BarHpSpPlayerSp");
            sp_.gauge_ = bar.GetComponentInChildren<GradualBar>();
            sp_.gauge_.Initialize(Owner.Sp, Owner.MaxSp, Interp.Type.EaseOut, false);
            sp_.text_ = bar.GetComponentInChildren<TextMeshProUGUI>();
        }

        defaultGaugeSpeed_ = hp_.gauge_.AnimationSec;

        InitializeButton(parent.Find("PosCharaIcon"), Owner.CharaData, () => 
        {
            SingletonBehaviour<MapCharacterStatusMenu>.Instance.OpenCharaStatus(Owner);
        },
        ( ) => 
        {
            SingletonBehaviour<MapHud>.Instance.ShowYaorozuDetail(chara,isHelper);
        });

        hpGaugeSubject_.AsObservable().DistinctUntilChanged().Subscribe( hp =>
        {
            hp_.text_.text = hp.ToString();
        });

        spGaugeSubject_.AsObservable().DistinctUntilChanged().Subscribe( sp =>
        {
            sp_.text_.text = sp.ToString();
        });
    }

    private QuestCharacterData Owner { get; set; }

    public float DefaultGaugeSpeed { get { return defaultGaugeSpeed_; } }

    public ExButton IconButton { get { return exButton_; } }

    public void Update()
    {
        hp_.gauge_.MaxValue = Owner.MaxHp;
        hp_.gauge_.SetAnimValue(Owner.Hp);
        // Value is the animated value truncated to int: 85.7 on its way to 100 shows as 85.
        hpGaugeSubject_.OnNext((int)hp_.gauge_.Value);

        sp_.gauge_.MaxValue = Owner.MaxSp;
        sp_.gauge_.SetAnimValue(Owner.Sp);
        spGaugeSubject_.OnNext((int)sp_.gauge_.Value);
    }

    public void UpdateMaxValue()
    {
        hp_.gauge_.MaxValue = Owner.MaxHp;
        // Sets Value directly, so the bar jumps instead of animating.
        hp_.gauge_.Value = Owner.Hp;

        sp_.gauge_.MaxValue = Owner.MaxSp;
        sp_.gauge_.Value = Owner.Sp;
    }

    public void SpwanHealEffect(HealType healType)
    {
        // No effect is spawned before the icon button exists.
        if (exButton_ != null)
        {
            MapFrontHudEffect.SpawnAutoDestroyEffect(effectPrefabs_[(int)healType].I, exButton_.transform.GetPos2D());
        }            
    }
    public void SpwanHealLoopEffect()
    {
        if (exButton_ != null)
        {
            loopEffect_ = MapFrontHudEffect.SpawnLoopEffect(loopEffectPrefab_.I, exButton_.transform.GetPos2D());
        }
    }
    public void DestroyHealLoopEffect()
    {
        // Clearing the field makes a second call do nothing.
        if (loopEffect_ != null)
        {
            MapFrontHudEffect.DirtyDestroy(loopEffect_);
            loopEffect_ = null;
        }
    }

    private void InitializeButton(Transform buttonParent, YaorozuData yaorozu, UnityEngine.Events.UnityAction tapAction, UnityEngine.Events.UnityAction longPressAction)
    {
        // The icon is instantiated under PosCharaIcon and its ExButton receives the handlers; null
        // actions are skipped.
        var icon = GameObject.Instantiate(CharaIconUtility.IconPrefab, buttonParent, false);
        exButton_ = icon.GetComponent<ExButton>();

        CharaIconUtility.SetIcon(icon.transform, yaorozu.MasterId, yaorozu.Element, yaorozu.Rarity);

        if (tapAction != null)
        {
            exButton_.onClick.AddListener(tapAction);
        }
        if (longPressAction != null)
        {
            exButton_.OnLongPress.AddListener(longPressAction);
        }
    }

    public void SetTouchEnable(bool enable)
    {
        if (exButton_ != null)
        {
            // Mask AND request: a slot masked by the tutorial stays disabled.
            exButton_.enabled = isTutorialTouchEnable_ && enable;
        }
    }

    public void SetTutorialTouchEnable(bool enable)
    {
        isTutorialTouchEnable_ = enable;
        if ( exButton_ != null )
        {
            exButton_.enabled = isTutorialTouchEnable_ && enable;
        }
    }

    public void SetCharaGuageSpeed(float speed)
    {
        hp_.gauge_.AnimationSec = speed;
        sp_.gauge_.AnimationSec = speed;
    }

    public void SetDefaultCharaGuageSpeed()
    {
        hp_.gauge_.AnimationSec = defaultGaugeSpeed_;
        sp_.gauge_.AnimationSec = defaultGaugeSpeed_;
    }
}
