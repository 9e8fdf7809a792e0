/*
 * Drives one gacha banner plate. The constructor instantiates the plate, banner and two consume
 * icons from templates, and wires four buttons whose presses only record a Select value. Callers
 * poll SelectId and reset it with ClearSelect. Setup fills the title, period and banner from a
 * MenuGachaData and hands it to MenuGachaHoldPrice. It then starts a coroutine that fills the
 * single-draw and ten-draw cost displays in turn, each waiting until its consume icon image is
 * ready.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuGachaPlate
{
    /// <summary>
    /// Holds the last button pressed on this plate. None means nothing has been pressed since
    /// construction or the last ClearSelect.
    /// </summary>
    public enum Select
    {
        None,
        Single,
        Multi,
        Detail,
        Issue
    };
    UnityEngine.GameObject plate_;
    UnityEngine.GameObject banner_;

    UnityEngine.Transform btnSoloRoot_;
    UnityEngine.Transform btnLumpRoot_;

    Amount soloAmount_;
    Amount lumpAmount_;

    UnityEngine.UI.Image bannerImage_;

    MenuGachaHoldPrice holdPrice_;

    /// <summary>
    /// Cost display for one draw button: a main count under mainParent_, an optional sub count
    /// under subParent_, and the consume icon. The two text components are found by the names
    /// "Count" and "Pieces" through CachedComponentFinder on first use.
    /// </summary>
    private class Amount
    {
        public readonly UnityEngine.UI.Image icon_;
        public readonly UnityEngine.Transform parent_;
        readonly UnityEngine.Transform subParent_;
        readonly UnityEngine.Transform mainParent_;
        CachedComponentFinder<TextMeshProUGUI> cachedSubCount_ = new CachedComponentFinder<TextMeshProUGUI>("Count");
        CachedComponentFinder<TextMeshProUGUI> cachedMainCount_ = new CachedComponentFinder<TextMeshProUGUI>("Pieces");

        public Amount(UnityEngine.Transform parent, UnityEngine.Transform mainParent, UnityEngine.Transform subParent, UnityEngine.UI.Image icon)
        {
            parent_ = parent;
            mainParent_ = mainParent;
            subParent_ = subParent;
            icon_ = icon;
        }

        public void SetNeedCount(int mainCount, int subCount)
        {
            // Negative counts are clamped for display, so a main count of -3 shows "0".
            MainCount.text = Mathf.Max(0, mainCount).ToString();
            // A sub count of exactly 0 hides the whole sub group instead of showing "0". The main
            // count is shown in every case.
            if (subCount == 0)
            {
                subParent_.gameObject.SetActive(false);
                return;
            }
            subParent_.gameObject.SetActive(true);
            SubCount.text = Mathf.Max(0, subCount).ToString();
        }
        public void LimitOver()
        {
            // Both labels become "-", but the sub group's visibility is left however the last
            // SetNeedCount set it.
            SubCount.text = MainCount.text = "-";
        }

        TextMeshProUGUI SubCount
        {
            get
            {
                return cachedSubCount_.GetComponent(subParent_);
            }
        }
        TextMeshProUGUI MainCount
        {
            get
            {
                return cachedMainCount_.GetComponent(mainParent_);
            }
        }
    }

    public Select SelectId { get; private set; }
    public int GachaId { get; private set; }
    public string IssueText { get; private set; }
    public string DetailText { get; private set; }

    public MenuGachaPlate(UnityEngine.Transform parent, string name, UnityEngine.GameObject orgPlate, UnityEngine.GameObject orgBanner, UnityEngine.GameObject orgIcon)
    {
        plate_ = MenuInstantiateObject.Instantiate(parent, orgPlate, name);

        var parentTrans = plate_.transform;
        btnSoloRoot_ = parentTrans.Find("BtnGacha/BtnSolo");
        Button btnSolo = btnSoloRoot_.GetComponent<Button>();
        btnSolo.onClick.AddListener(() =>
        {
            SelectId = Select.Single;
        });

        btnLumpRoot_ = parentTrans.Find("BtnGacha/BtnTen");
        Button btnLump = btnLumpRoot_.GetComponent<Button>();
        btnLump.onClick.AddListener(() =>
        {
            SelectId = Select.Multi;
        });

        // The detail and issue buttons are interactable only once the tutorial restore point reads
        // Complete. This is checked once, here.
        bool isTutorialComplete = (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.Complete);
        // gacha detail button
        var detailButtonObj = parentTrans.Find("BtnEventInfo");
        Button detailButton = detailButtonObj.GetComponent<Button>();
        detailButton.onClick.AddListener(() =>
        {
            SelectId = Select.Detail;
        });
        detailButton.interactable = isTutorialComplete;
        TextMeshProUGUI detailText = detailButtonObj.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
        // The label texts are read once at construction and exposed through DetailText and
        // IssueText.
        DetailText = detailText.text;

        // gacha issue button
        var issueButtonObj = parentTrans.Find("BtnProbability");
        Button issueButton = issueButtonObj.GetComponent<Button>();
        issueButton.onClick.AddListener(() =>
        {
            SelectId = Select.Issue;
        });
        issueButton.interactable = isTutorialComplete;
        TextMeshProUGUI issueText = issueButtonObj.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
        IssueText = issueText.text;
        banner_ = MenuInstantiateObject.Instantiate(parentTrans.Find("PosGachaBannar"), orgBanner, "GachaBanner");
        bannerImage_ = banner_.transform.Find("ImageBannar").GetComponent<UnityEngine.UI.Image>();

        // Solo cost: the main count comes from "ComsumeSolo" and the sub count from
        // "LotteryCardSolo". The icon is the Image on the first child of a ConsumeIcon copy placed
        // under "PosComsumeIcon".
        var iconParentTrans = btnSoloRoot_.Find("ComsumeSolo");
        soloAmount_ = new Amount(btnSoloRoot_,
            iconParentTrans,
            btnSoloRoot_.Find("LotteryCardSolo"),
            MenuInstantiateObject.Instantiate(iconParentTrans.Find("PosComsumeIcon"), orgIcon, "ConsumeIcon").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>());

        iconParentTrans = btnLumpRoot_.Find("ComsumeTen");
        lumpAmount_ = new Amount(btnLumpRoot_,
            iconParentTrans,
            btnLumpRoot_.Find("LotteryCardTen"),
            MenuInstantiateObject.Instantiate(iconParentTrans.Find("PosComsumeIcon"), orgIcon, "ConsumeIcon").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>());

        holdPrice_ = new MenuGachaHoldPrice(parentTrans);
    }
    public void SetPosition(UnityEngine.Vector3 pos)
    {
        plate_.transform.localPosition = pos;
    }
    public void Setup(MenuGachaData data)
    {
        // Null data leaves every field and the shown contents, including GachaId, as they were.
        if (data == null)
        {
            return;
        }
        GachaId = data.Master.id_;
        TextMeshProUGUI title = plate_.transform.Find("GachaInfo/TitleText").GetComponent<TextMeshProUGUI>();
        title.text = data.GachaTitle;

        TextMeshProUGUI periodText = plate_.transform.GetChildComponent<TextMeshProUGUI>("GachaDate/HoldingDate/Period");
        SerializableDateTime sTime = data.Master.endDate_;
        SerializableDateTime oTime = data.Master.beginDate_;
        // The period line appears only when both begin and end dates are set. Otherwise its object
        // is hidden and its old text is left in place.
        bool isActiveTime = (false == sTime.IsNull) && (false == oTime.IsNull);
        periodText.gameObject.SetActive(isActiveTime);
        if (isActiveTime)
        {
            DateTime endTime = sTime.DateTime;
            DateTime openTime = oTime.DateTime;
            // Passes the start's month, day, weekday label and "HH:mm" time, then the same four
            // values for the end, to the "MenuGachaPeriod" format.
            periodText.text = "MenuGachaPeriod".ToMixed(
                openTime.Month, openTime.Day, WeekEnum2Str(openTime.DayOfWeek), openTime.ToString("HH:mm"),
                endTime.Month, endTime.Day, WeekEnum2Str(endTime.DayOfWeek), endTime.ToString("HH:mm"));
        }

        bannerImage_.sprite = data.GachaBanner;

        // Cost displays fill asynchronously on a component added to the plate per Setup, so
        // holdPrice_ is set up before the costs appear.
        MenuCoroutineComponent component = plate_.AddComponent<MenuCoroutineComponent>();
        component.SetCoroutine(new MenuCoroutineFunc<MenuGachaData>(WaitUntilSetup, data));

        holdPrice_.Setup(data);
    }
    /// <summary>
    /// Null gacha with an Invalid last type hides the button. Null gacha with a known last type
    /// shows it with "-" counts and that type's icon. A non-null gacha shows its main and sub
    /// prices and its own main item icon.
    /// </summary>
    IEnumerator Setup(Amount amount, MenuGachaData.GachaInfo gacha, ItemType lastItemType)
    {
        if (gacha == null)
        {
            if (ItemType.Invalid == lastItemType)
            {
                amount.parent_.gameObject.SetActive(false);
                yield break;
            }
        }
        amount.parent_.gameObject.SetActive(true);
        if (gacha != null)
        {
            amount.SetNeedCount(gacha.priceData_.NeedMain, gacha.priceData_.NeedSub);
        }
        else
        {
            amount.LimitOver();
        }
        ItemType itemType = (gacha == null) ? lastItemType : gacha.masterData_.GetMainItemType();
        var holdData = MenuGachaData.GetConsumeImage(itemType);
        if (false == holdData.IsSetImage)
        {
            // Waits with no time limit until the consume image is flagged as set.
            yield return new WaitUntil(()=> holdData.IsSetImage);
        }
        amount.icon_.sprite = holdData.Image;
    }
    IEnumerator WaitUntilSetup(MenuGachaData data)
    {
        // Runs in sequence, so the ten-draw display is not filled until the single-draw icon is
        // ready.
        yield return Setup(soloAmount_, data.OneShotGacha(), data.GetLastGachaItemType(MenuGacha.Type.Single));
        yield return Setup(lumpAmount_, data.TenShotGacha(), data.GetLastGachaItemType(MenuGacha.Type.Multi));
    }
    public void SetActive(bool isActive)
    {
        plate_.SetActive(isActive);
    }
    public void ClearSelect()
    {
        SelectId = Select.None;
    }

    private string WeekEnum2Str(DayOfWeek week)
    {
        // Maps each DayOfWeek to a one-character label. Any value outside the seven cases returns
        // an empty string.
        string weekJapanese = string.Empty;

        switch (week)
        {
            case DayOfWeek.Sunday: weekJapanese = "日"; break;
            case DayOfWeek.Monday: weekJapanese = "月"; break;
            case DayOfWeek.Tuesday: weekJapanese = "火"; break;
            case DayOfWeek.Wednesday: weekJapanese = "水"; break;
            case DayOfWeek.Thursday: weekJapanese = "木"; break;
            case DayOfWeek.Friday: weekJapanese = "金"; break;
            case DayOfWeek.Saturday: weekJapanese = "土"; break;
            default: break;
        }
        return weekJapanese;
    }
}
