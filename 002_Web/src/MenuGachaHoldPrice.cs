/*
 * Shows the name and held count of the lottery card that pays for the next roll, under the
 * parent's "Value" child. Its transform and text components are looked up through cached finders
 * relative to the parent given at construction.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using starling;

public class MenuGachaHoldPrice
{
    public MenuGachaHoldPrice(Transform parent)
    {
        parent_ = parent;
    }

    # region private variable
    private Transform parent_;
    private CachedTransformFinder cachedRoot_        = new CachedTransformFinder("Value");
    private CachedComponentFinder<TextMeshProUGUI> cachedLotteryName_ = new CachedComponentFinder<TextMeshProUGUI>("ValueLottery/Name");
    private CachedComponentFinder<TextMeshProUGUI> cachedLotteryNum_  = new CachedComponentFinder<TextMeshProUGUI>("ValueLottery/Count");

    private Transform Root           { get { return cachedRoot_.I(parent_); } }
    private TextMeshProUGUI LotteryName    { get { return cachedLotteryName_.GetComponent(Root); } }
    private TextMeshProUGUI LotteryNum     { get { return cachedLotteryNum_.GetComponent(Root); } }
    # endregion

    # region public method
    public void Setup(MenuGachaData data)
    {
        // Null tables and tables not priced with a lottery card are skipped; the first match wins,
        // and with none the whole Value group is hidden.
        MenuGachaData.GachaInfo pay = data.NextRollTables.Values.FirstOrDefault(x => x != null && x.priceData_.LotteryCardData != null);
        Root.gameObject.SetActive(pay != null);

        if (pay == null)
        {
            return;
        }

        LotteryName.text = pay.priceData_.LotteryCardData.MasterData.name_;
        // The count is clamped for display: with a stack maximum of 999, a count of 1200 shows
        // "999" and a negative count shows "0".
        LotteryNum.text  = Mathf.Clamp(pay.priceData_.LotteryCardData.Count, 0, Singleton<PlayerDataMaximum>.Instance.stackItemMaximum).ToString();
    }
    # endregion
}
