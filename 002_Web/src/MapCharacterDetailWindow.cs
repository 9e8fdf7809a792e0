/*
 * Shows one quest character's name, icon, HP, SP, special-mana percentage and map abilities in an
 * animated dialog, and grows the dialog to fit the ability list. Start builds the helpers and
 * records the dialog's initial size; Open fills them through the Setup coroutine and starts a
 * watcher that closes the window once isInvalid_ turns true. SetInvalid sets that flag and clears
 * it 1.2 seconds later, and while it is set Open does nothing. A tap on the IgnoreRaycaster closes
 * the window one frame later if it is still shown.
 */
using System;
using System.Collections;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using starling;

public class MapCharacterDetailWindow : AnimatorDialog
{
    private CachedComponentFinder<RectTransform> cachedDialog_ = new CachedComponentFinder<RectTransform>("MapCharacterDetail");
    private CachedComponentFinder<RectTransform> cachedAbilityLayout_ = new CachedComponentFinder<RectTransform>("MapCharacterDetail/AbilitySpace/");

    /// <summary>
    /// Plate prefab loaded from the MapUI data folder; CreatePlate clones it into the ability
    /// layout.
    /// </summary>
    private starling.CachedGameObject abilityPlatePrefab_ = new starling.CachedGameObject("Character/MapCharacterDetailAbilityPlate", 
                                                                                        ResourceLoader.DataFolder.MapUI);

    private CachedComponentFinder<TextMeshProUGUI> cachedName_ = new CachedComponentFinder<TextMeshProUGUI>("MapCharacterDetail/CharaStatusSpace/StatusSpace/NameGroup/TextName");

    private CachedComponentFinder<TextMeshProUGUI> cachedSpecialRate_ = new CachedComponentFinder<TextMeshProUGUI>("MapCharacterDetail/CharaStatusSpace/StatusSpace/StatusGroup/Special/ValGroup/ValCurrent");

    private CachedComponentFinder<IgnoreRaycaster> cachedIgnoreRaycaster_ = new CachedComponentFinder<IgnoreRaycaster>("Tapguard");

    private const string statusPath_ = "MapCharacterDetail/CharaStatusSpace/";
    private const string statusGroupPath_ = "MapCharacterDetail/CharaStatusSpace/StatusSpace/StatusGroup/";
    private const string abilityPath_ = "MapCharacterDetail/AbilitySpace/";

    private Fraction hp_;
    private Fraction sp_;

    /// <summary>
    /// Plates are reused across opens: Setup recalls all of them and spawns one per ability.
    /// </summary>
    private ActivatableStorage<MapAbilityPlate> abilityPlateStorage_;

    private CharaIconController icon_;

    private RectTransform CachedDialog { get { return cachedDialog_.GetComponent(transform); } }
    private RectTransform CachedAbilityLaytout { get { return cachedAbilityLayout_.GetComponent(transform); } }

    private string Name { set { cachedName_.GetComponent(transform).text = value; } }
    private int SpecialManaRate { set { cachedSpecialRate_.GetComponent(transform).text = value.ToString(); } }

    private IgnoreRaycaster CachedIgnoreRaycaster { get { return cachedIgnoreRaycaster_.GetComponent(transform); } }

    public QuestCharacterData CurrentChara { get; private set; }

    /// <summary>
    /// Dialog size with no abilities, captured in Start; Setup adds the ability layout's height, so
    /// an initial height of 400 with a 150-high layout gives 550 while the width stays the same.
    /// </summary>
    private Vector2 initDialogSize_;

    protected virtual void Start()
    {
        hp_ = new Fraction(transform.Find("MapCharacterDetail/CharaStatusSpace/StatusSpace/StatusGroup/Hp"));
        sp_ = new Fraction(transform.Find("MapCharacterDetail/CharaStatusSpace/StatusSpace/StatusGroup/Sp"));

        icon_ = CharaIconUtility.CreateCharaIcon(transform.Find("MapCharacterDetail/CharaStatusSpace/CharaIconGroup/PosCharaIcon/"), false);
       
        abilityPlateStorage_ = new ActivatableStorage<MapAbilityPlate>(CreatePlate, -1);

        initDialogSize_ = CachedDialog.sizeDelta;

        CachedIgnoreRaycaster.OnMouseUp.AddListener(() =>
            StartCoroutine(CheckClose())
            );

        SetAnimatorActive(false);

        isInvalid_ = false;

        invalidCotouine_ = null;
    }

    private MapAbilityPlate CreatePlate()
    {
        var plateObj = GameObject.Instantiate(abilityPlatePrefab_.I, CachedAbilityLaytout.transform, false);

        return new MapAbilityPlate(plateObj);
    }

    private IEnumerator Setup(QuestCharacterData chara)
    {
        Name = chara.CharaData.Name;
        icon_.ReplaceIcon(chara.CharaData.masterData_.character_);

        hp_.Setup(chara.Hp, chara.MaxHp);
        sp_.Setup(chara.Sp, chara.MaxSp);

        // Integer percentage, truncated: SpecialMana 33 of 40 gives 3300 / 40 = 82.
        SpecialManaRate = 100 * chara.SpecialMana / chara.MaxSpecialMana;

        // Recalling first keeps plates from the previous character out of the list.
        abilityPlateStorage_.RecallAll();

        foreach(var ability in chara.CharaData.AllMapAbilityList)
        {
            var plate = abilityPlateStorage_.Spawn();
            plate.Setup(ability);
        }

        // 非アクティブ状態だとレイアウトの配置が適用されないため
        yield return null;

        // 配置後のサイズを見てダイアログのサイズを調整する
        CachedDialog.sizeDelta = initDialogSize_ + Vector2.up * CachedAbilityLaytout.sizeDelta.y;
    }

    /// <summary>
    /// Shows a current/max pair; both texts are looked up under the stat group passed to the
    /// constructor.
    /// </summary>
    private class Fraction
    {
        private Transform parent_;

        private CachedComponentFinder<TextMeshProUGUI> numerator_ = new CachedComponentFinder<TextMeshProUGUI>("ValGroup/ValCurrent");
        private CachedComponentFinder<TextMeshProUGUI> denominator_ = new CachedComponentFinder<TextMeshProUGUI>("ValGroup/ValMax");

        public Fraction(Transform obj)
        {
            parent_ = obj;
        }

        public void Setup(int numerator, int denominator)
        {
            numerator_.GetComponent(parent_).text = numerator.ToString(); 
            denominator_.GetComponent(parent_).text = denominator.ToString();
        }
    }

    public void Open(QuestCharacterData chara)
    {
        // SetInvalid blocks opening until its timer clears the flag.
        if (isInvalid_)
        {
            return;
        }

        SetAnimatorActive(true);

        // Recorded so MapCharacterStatusMenu can skip reopening the character already shown.
        CurrentChara = chara; 

        // Setup runs as a coroutine, so the layout-dependent resize lands a frame after Open.
        StartCoroutine(Setup(chara));

        Open();

        // The watcher closes the window when SetInvalid is called while it is open.
        invalidCotouine_ = InvalidCheckCoroutine();
        StartCoroutine(invalidCotouine_);
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Clearing CurrentChara lets the same character be opened again and makes CloseCharaStatus
        // do nothing.
        CurrentChara = null;

        isInvalid_ = false;
        
        // The watcher is stopped so it cannot fire after the window has closed.
        if (invalidCotouine_ != null)
        {
            StopCoroutine(invalidCotouine_);
            invalidCotouine_ = null;
        }
    }

    protected override void DidClose()
    {
        SetAnimatorActive(false);
    }

    // Closeしても他のタップを拾わないようにしたかったので、イベント通知は受けられるクラスを間に挟んで、
    // 直接自分でClose()を実行しないようにした
    // 通知を受けて一フレーム待ったあとに表示状態かどうか確認してClose
    private IEnumerator CheckClose()
    {
        yield return null;

        // If the window left the shown state during that frame, nothing is closed.
        if(IsState(showState_))
        {
            Close();
        }
    }

    private bool isInvalid_;

    public void SetInvalid()
    {
        isInvalid_ = true;

        // The UniRx timer clears the flag after 1.2 seconds whether or not the window is open.
        Observable.Timer(TimeSpan.FromSeconds(1.2f)).Subscribe(_ =>
            {
                isInvalid_ = false;
            });
    }

    private IEnumerator invalidCotouine_;

    private IEnumerator InvalidCheckCoroutine()
    {
        yield return new WaitUntil(() => isInvalid_);

        // Cleared before Close so OnClose does not try to stop this coroutine while it is running.
        invalidCotouine_ = null;

        Close();
    }
}
