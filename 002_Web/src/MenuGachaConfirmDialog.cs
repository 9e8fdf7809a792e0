/*
 * Builds and shows the confirmation that comes before a single or multi draw. Setup first fetches
 * the draw info for the type; with no info it shows the maximum-count dialog instead. Otherwise it
 * picks message templates from the main item type and the paid flag, then tries the sub cost
 * (lottery card) first and the main cost second, and falls back to a shortage dialog. A
 * confirmation goes through MenuCommonDialog.ConfirmGacha with satisfy_ as the callback. The
 * shortage and maximum-count dialogs run in a coroutine that waits for the common dialog to close
 * and then calls shortage_.
 */
using System.Collections;
using System.Linq;

using UnityEngine;

/// <summary>
/// ガチャ確認ダイアログ.
/// </summary>
public class MenuGachaConfirmDialog
{
#pragma warning disable
    private GameObject object_;
    /// <summary>
    /// Passed to ConfirmGacha as its result callback; MenuGacha supplies ConfirmCallback.
    /// </summary>
    private System.Action<int> satisfy_;
    /// <summary>
    /// Called after a shortage or maximum-count dialog closes; MenuGacha supplies ClearSelect.
    /// </summary>
    private System.Action shortage_;

    public MenuGachaConfirmDialog(GameObject obj, System.Action<int> satisfy, System.Action shortage)
    {
        this.object_ = obj;
        this.satisfy_ = satisfy;
        this.shortage_ = shortage;
    }

    public void SetupSingle(MenuGachaData gachaData)
    {
        Setup(gachaData, MenuGacha.Type.Single);
    }

    public void SetupMulti(MenuGachaData gachaData)
    {
        Setup(gachaData, MenuGacha.Type.Multi);
    }

    private void Setup(MenuGachaData gachaData, MenuGacha.Type gachaType)
    {
        MenuGachaData.GachaInfo gachaInfo = gachaData.GetGachaInfo(gachaType);

        // No draw info for this type is treated as having reached the draw limit, and the
        // confirmation is never shown.
        if (gachaInfo == null)
        {
            RunOutOfGacha();
            return;
        }
        MenuGachaPriceData priceData = gachaInfo.priceData_;

        string mainHaveForm = string.Empty;
        // The sub-cost template is always the lottery card one, whatever the main item type is.
        string subHaveForm = MixedTextMasterData.GetValue("GachaConfirmDialogMsgLotteryCard");

        //必要念魂石が無かった時の文言
        string mainNeedFormShortageFormat = string.Empty;
        // The default branch covers every main item type other than the three listed, and uses the
        // friend point templates for them.
        switch (gachaInfo.masterData_.GetMainItemType())
        {
            case ItemType.SpiritBall:
                if (gachaInfo.masterData_.NeedPaying)
                {
                    mainHaveForm = MixedTextStringEx.ToMixed("GachaConfirmDialogMsgPaidSpiritBall");
                    mainNeedFormShortageFormat = MixedTextStringEx.ToMixed("ShortageDialogMsgPaidSpiritBall");
                }
                else 
                {
                    mainHaveForm = MixedTextStringEx.ToMixed("GachaConfirmDialogMsgSpiritBall");
                    mainNeedFormShortageFormat = MixedTextStringEx.ToMixed("ShortageDialogMsgSpiritBall");
                }
                break;
            case ItemType.Zenny:
                mainHaveForm = MixedTextMasterData.GetValue("GachaConfirmDialogMsgZenny");
                mainNeedFormShortageFormat = MixedTextMasterData.GetValue("ShortageDialogMsgZenny");
                break;
            case ItemType.LotteryCard:
                mainHaveForm = MixedTextMasterData.GetValue("GachaConfirmDialogMsgLotteryCard");
                mainNeedFormShortageFormat = MixedTextMasterData.GetValue("ShortageDialogMsgLotteryCard");
                break;
            default:
                mainHaveForm = MixedTextMasterData.GetValue("GachaConfirmDialogMsgFriendPoint");
                mainNeedFormShortageFormat = MixedTextMasterData.GetValue("ShortageDialogMsgFriendPoint");
                break;
        }

        
        string currentLottery = string.Empty;
        // Left as an empty string when there is no lottery card data; it is still passed as a
        // format argument.
        if (priceData.LotteryCardData != null)
        {
            currentLottery = priceData.LotteryCardData.MasterData.name_;
        }

        // Sub is checked first, so when both costs can be paid the lottery card cost is the one
        // shown.
        if (priceData.IsSatisfySub)
        {
            SetupSatisfy(subHaveForm, gachaData.Master, gachaInfo, priceData.NeedSub, priceData.HaveDisplaySub, currentLottery);
        }
        else if (priceData.IsSatisfyMain)
        {
            SetupSatisfy(mainHaveForm, gachaData.Master, gachaInfo, priceData.NeedMain, priceData.HaveDisplayMain, currentLottery);
        }
        else
        {
            // The shortage message always reports the main cost's need and holding, even when the
            // sub cost is also short.
            var needCount = priceData.NeedMain;
            var haveCount = priceData.HaveDisplayMain;

            SetupShortage(mainNeedFormShortageFormat, needCount, haveCount, currentLottery);
        }
    }

    private void SetupSatisfy(string form, GachaMasterData gachaMaster, MenuGachaData.GachaInfo gachaInfo, int need, int have, string lotteryName)
    {
        // Format arguments: {0} gacha name, {1} draws per pull, {2} need clamped to at least 0,
        // {3} amount held, {4} lottery name, {5} opened count plus one. For example, openedNum_ 4
        // displays 5, and a need of -3 displays 0.
        string message = string.Format(form,
            gachaMaster.name_,                  // ガチャ名.
                   gachaInfo.masterData_.DischargeNum,// (1 or 10) 連.
                   Mathf.Max(0, need),          // 必要数.
                   have,                        // 所持数.
                   lotteryName,                 // くじ名.
                   gachaInfo.openedNum_ + 1);   // 累計回した数(今回回す1回を足したものを見せる).

        MenuCommonDialog.ConfirmGacha(
               MixedTextStringEx.ToMixed("GachaConfirmDialogTitle"),
               message,
               satisfy_);
    }

    private void SetupShortage(string form, int need, int have, string lotteryName)
    {
        string strTitle     = MixedTextMasterData.GetValue("ShortageDialogTitle");
        // Shortage format arguments: {0} need, {1} amount held, {2} lottery name.
        string strMessage   = string.Format(form, need, have, lotteryName);

        // A fresh coroutine component is added to object_ on each call.
        MenuCoroutineComponent dialogCoroutine = object_.AddComponent<MenuCoroutineComponent>();
        dialogCoroutine.SetCoroutine(new MenuCoroutineFunc<string, string>(ShortageCoroutine,strTitle,strMessage));
    }

    private void RunOutOfGacha()
    {
        string strTitle   = MixedTextStringEx.ToMixed("GachaMaximumCountDialogTitle");
        string strMessage = MixedTextStringEx.ToMixed("GachaMaximumCountDialogMsg");

        MenuCoroutineComponent dialogCoroutine = object_.AddComponent<MenuCoroutineComponent>();
        dialogCoroutine.SetCoroutine(new MenuCoroutineFunc<string, string>(ShortageCoroutine, strTitle, strMessage));
    }

    private IEnumerator ShortageCoroutine(string title, string message)
    {
        MenuCommonDialog.ShortageGacha(title, message);
        // Blocks until the common dialog closes, so shortage_ runs only after the user dismisses
        // it.
        yield return new WaitWhile(() => MenuCommonDialog.IsShowing);
        shortage_();
    }
#pragma warning restore
}
