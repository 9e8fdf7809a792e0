/*
 * Level-up popup. Awake builds the menu from a cached prefab, takes its animator and canvas group,
 * and adds a click component that starts disabled. Set refuses while a popup is showing; otherwise
 * it fills the name, image, levels and before/after stats, enables input and starts ProcCoroutine.
 * That coroutine plays the in animation, waits for the Show state and a click, plays out, waits
 * for Hide, then clears isShow_. WaitForShowAnimation lets a caller yield until that whole cycle
 * ends.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 高天原レベルアップ画面
/// </summary>
public class YaorozuLvUp : MonoBehaviour
{
    private GameObject object_;
    private MenuInOutAnimator animator_;
    private MenuClickComponent clickComponent_;
    private CanvasGroup canvasGrp_;
    /// <summary>
    /// Set by ClickEvent and consumed by ProcCoroutine; Set clears it so a stale click cannot skip
    /// the next popup.
    /// </summary>
    private bool isClicked_;

    /// <summary>
    /// True from a successful Set until the Hide state is reached; it keeps Set from starting an
    /// overlapping popup.
    /// </summary>
    private bool isShow_;
    public bool IsShowing { get { return isShow_; } }

    /// <summary>
    /// キャッシュ用
    /// </summary>
    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/LevelUp/YaorozuLvUp");

    void Awake()
    {
        var animctrl = new MenuAnimatorObject(transform, cacheObj_.I, "YaorozuLvUp");
        object_ = animctrl.RootObject;
        animator_ = animctrl.Animator;

        canvasGrp_ = object_.GetComponent<CanvasGroup>();
        clickComponent_ = object_.AddComponent<MenuClickComponent>();
        clickComponent_.ClickEvent = ClickEvent;

        // Input stays off until Set, so clicks on the hidden popup do nothing.
        canvasGrp_.blocksRaycasts = false;
        clickComponent_.enabled = false;

        isShow_ = false;
        isClicked_ = false;
    }

    public bool Set(YaorozuData data, int oldLv, int newLv)
    {
        // Returns false with nothing changed while a popup is already in progress.
        if (isShow_)
        {
            return false;
        }
        isShow_ = true;
        isClicked_ = false;
        clickComponent_.enabled = true;
        canvasGrp_.blocksRaycasts = true;
        
        Setup(data, oldLv, newLv); //内容セットアップ

        StartCoroutine(ProcCoroutine());
        
        return true;
    }

    public IEnumerator WaitForShowAnimation(YaorozuData data, int oldLv, int newLv)
    {
        // Set's result is ignored; if a popup is already showing, this waits for that one to
        // finish instead of showing new data.
        Set(data, oldLv, newLv);
        yield return new WaitWhile(() => IsShowing);
    }

    private void ClickEvent()
    {
        // Ignores events once input is disabled, so a showing takes a single click.
        if (!clickComponent_.enabled)
        {
            return;
        }

        clickComponent_.enabled = false;
        canvasGrp_.blocksRaycasts = false;
        isClicked_ = true;
    }

    private IEnumerator ProcCoroutine()
    {
        animator_.In();
        //==================================================
        //表示アニメーション
        yield return new WaitUntil(() => animator_.IsName(0, "Show"));
        // A click made during the in animation is already recorded, so this wait then passes at
        // once when Show is reached.
        yield return new WaitUntil(() => isClicked_);
        //==================================================
        isClicked_ = false;

        animator_.Out();
        //==================================================
        //非表示アニメーション
        yield return new WaitUntil(() => animator_.IsName(0, "Hide"));

        // Cleared only once Hide is reached, which ends WaitForShowAnimation and lets Set accept
        // the next popup.
        isShow_ = false;
    }

    /// <summary>
    /// 中身セットアップ
    /// </summary>
    private void Setup(YaorozuData yaorozuData, int oldLv, int newLv)
    {
        YaorozuMasterData data = yaorozuData.masterData_;

        Transform objRoot = object_.transform;
        // Find returns null for a missing child path, and the GetComponent call on it then throws.
        Transform statusSpace = objRoot.Find("StatusSpace");
        Image chara = objRoot.Find("PosChara/Chara").GetComponent<Image>();
        // The sprite is loaded by character id from the ChaImage data folder.
        chara.sprite = ResourceLoader.Load<Sprite>(data.character_.id_, ResourceLoader.DataFolder.ChaImage);

        TextMeshProUGUI textName = statusSpace.Find("NameSpace/TextName").GetComponent<TextMeshProUGUI>();
        textName.text = data.character_.name_;

        //Lv
        Transform lvRoot;
        // Both the before and after rows show this one limit level, read from the current status.
        int limitLv = yaorozuData.StatusExtend.YaorozuStatus.LimitLevel;
        lvRoot = statusSpace.Find("Lv/LvBefore");
        textName = lvRoot.Find("TextLeft").GetComponent<TextMeshProUGUI>();
        textName.text = oldLv.ToString();
        textName = lvRoot.Find("TextMaxLv").GetComponent<TextMeshProUGUI>();
        textName.text = limitLv.ToString();

        lvRoot = statusSpace.Find("Lv/LvAfter");
        textName = lvRoot.Find("TextLeft").GetComponent<TextMeshProUGUI>();
        textName.text = newLv.ToString();
        textName = lvRoot.Find("TextMaxLvBefore").GetComponent<TextMeshProUGUI>();
        textName.text = limitLv.ToString();

        //====================================================================
        //Hp
        Transform hpRoot = statusSpace.Find("Status/Hp");
        textName = hpRoot.Find("TextBefore").GetComponent<TextMeshProUGUI>();
        // Each stat is computed from the same master data for oldLv and newLv, so only the level
        // differs between the two columns.
        textName.text = YaorozuStatus.CaluculateHp(data, oldLv).ToString();
        textName = hpRoot.Find("TextAfter").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateHp(data, newLv).ToString();

        //====================================================================
        //Sp
        Transform spRoot = statusSpace.Find("Status/Sp");
        textName = spRoot.Find("TextBefore").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateSp(data, oldLv).ToString();
        // Sp, Atk and Hit put the new value in a child named Text, while Hp uses TextAfter.
        textName = spRoot.Find("Text").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateSp(data, newLv).ToString();

        //====================================================================
        //Atk
        Transform atkRoot = statusSpace.Find("Status/Atk");
        textName = atkRoot.Find("TextBefore").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateStrength(data, oldLv).ToString();
        textName = atkRoot.Find("Text").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateStrength(data, newLv).ToString();

        //====================================================================
        //HIT
        Transform hitRoot = statusSpace.Find("Status/Hit");
        textName = hitRoot.Find("TextBefore").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateHitNum(data, oldLv).ToString();
        textName = hitRoot.Find("Text").GetComponent<TextMeshProUGUI>();
        textName.text = YaorozuStatus.CaluculateHitNum(data, newLv).ToString();
    }
}
