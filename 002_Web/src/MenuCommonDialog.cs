/*
 * Shows the menu's common message dialogs through TopDialogManager and tracks whether one is on
 * screen. Each public helper packs a title, a message, button labels and an optional callback into
 * an Impl. It then either yields the dialog to the caller's own coroutine or adds a
 * MenuCoroutineComponent to TopDialogManager's game object and hands the dialog coroutine to it,
 * returning at once. The private ShowOkDialog, ShowYesNoDialog and ShowLargeOkDialog coroutines do
 * the showing. Each sets the shared isShowing_ flag before yielding to TopDialogManager and clears
 * it once that dialog returns.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MenuCommonDialog
{
    /// <summary>
    /// A single flag shared by every dialog coroutine here, not a count; whichever dialog finishes
    /// last-started or not clears it on return.
    /// </summary>
    private static bool isShowing_ = false;
    public static bool IsShowing { get { return MenuCommonDialog.isShowing_; } }

    /// <summary>
    /// Picks a message for the follow result and shows it in an OK dialog without waiting; results
    /// not listed in the switch show nothing.
    /// </summary>
    public static void ShowFollowerResult(MenuResultFriend.Result result, string name)
    {
        const string path = "";
        switch (result)
        {
        case MenuResultFriend.Result.Success:
            {
                // The followed user's name fills the message's format slot.
                var text = string.Format(MixedTextMasterData.GetValue("MenuDialogSuccessFollow"), name);
                // The dialog runs on a component added to TopDialogManager's game object, so this
                // method returns before the dialog closes.
                var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
                work.SetCoroutine(
                    new MenuCoroutineFunc<string, string>(
                        MenuCommonDialog.ShowOkDialog,
                        path,
                        text));
            }
            break;

        case MenuResultFriend.Result.FailedFollow:
            {
                var text = MixedTextMasterData.GetValue("MenuDialogFailedFollow");
                var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
                work.SetCoroutine(
                    new MenuCoroutineFunc<string, string>(
                        MenuCommonDialog.ShowOkDialog,
                        path,
                        text));
            }
            break;

        case MenuResultFriend.Result.FailedFollower:
            {
                var text = MixedTextMasterData.GetValue("MenuDialogFailedFollower");
                var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
                work.SetCoroutine(
                    new MenuCoroutineFunc<string, string>(
                        MenuCommonDialog.ShowOkDialog,
                        path,
                        text));
            }
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Shows the master-data message for this case in an OK dialog and returns without waiting for
    /// it.
    /// </summary>
    public static void ShowSelectSallyMember()
    {
        const string path = "";
        var text = MixedTextMasterData.GetValue("MenuDialogSelectSallyMember");
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<string, string>(
                MenuCommonDialog.ShowOkDialog,
                path,
                text));
    }

    /// <summary>
    /// Returns true and schedules a shortage dialog when spending subCount spirit balls would go
    /// below zero. For example, with 5 owned and subCount 8, 5 - 8 = -3, which is a shortage. With
    /// 8 owned the result is 0, which is allowed. The dialog is not awaited; callers act on the
    /// return value only.
    /// </summary>
    public static bool CheckShortageSpiritBall(int subCount)
    {
        var isShortage = false;

        var pdata = Singleton<LoadUserData>.Instance.Data.Player;
        if (pdata.AllSpiritBall - subCount < 0)
        {
            var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
            // The message receives the required count and the owned total, in that order.
            var text = string.Format(MixedTextMasterData.GetValue("ShortageDialogMsgSpiritBall"), subCount, pdata.AllSpiritBall);
            work.SetCoroutine(
                new MenuCoroutineFunc<string, string>(
                    MenuCommonDialog.ShowOkDialog,
                    MixedTextMasterData.GetValue("ShortageDialogTitle"),
                    text));

            isShortage = true;
        }

        return isShortage;
    }

    /// <summary>
    /// Same check as CheckShortageSpiritBall but against Zenny. The comparison uses Zenny, while
    /// the message shows DisplayZenny as the owned amount.
    /// </summary>
    public static bool CheckShortageZenny(int subCount)
    {
        var isShortage = false;

        var pdata = Singleton<LoadUserData>.Instance.Data.Player;
        if (pdata.Zenny - subCount < 0)
        {
            var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
            var text = string.Format(MixedTextMasterData.GetValue("ShortageDialogMsgZenny"), subCount, pdata.DisplayZenny);
            work.SetCoroutine(
                new MenuCoroutineFunc<string, string>(
                    MenuCommonDialog.ShowOkDialog,
                    MixedTextMasterData.GetValue("ShortageDialogTitle"),
                    text));

            isShortage = true;
        }

        return isShortage;
    }

    /// <summary>
    /// True when the equipment list has reached the player's limit. Reaching the limit counts, so
    /// 100 items with a limit of 100 is over stock. When that happens an OK dialog is scheduled.
    /// </summary>
    public static bool CheckEquipmentStockOver()
    {
        var isStockOver = false;

        var ud = Singleton<LoadUserData>.Instance.Data;
        if (ud.EquipmentList.Count >= ud.Player.EquipmentLimit)
        {
            var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
            work.SetCoroutine(
                new MenuCoroutineFunc<string, string>(
                    MenuCommonDialog.ShowOkDialog,
                    string.Empty,
                    MixedTextMasterData.GetValue("MenuDialogStockOverEquipment")));
            isStockOver = true;
        }

        return isStockOver;
    }

    /// <summary>
    /// Schedules a yes/no dialog; callback receives the dialog's result when the user answers,
    /// after this method has returned.
    /// </summary>
    public static void ConfirmChangeHelper(Action<int> callback)
    {
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<string, string, Action<int>>(
                MenuCommonDialog.ShowYesNoDialog,
                "助っ人変更確認",
                MixedTextMasterData.GetValue("MenuDialogChangeHelper"),
                callback));
    }

    /// <summary>
    /// Non-blocking version of ConfirmRestoreQuest, with the same title, message and two custom
    /// button labels. texts_[0] labels the first button and texts_[1] the second.
    /// </summary>
    public static void ConfirmResumeQuest(string name, Action<int> callback)
    {
        var text = string.Format(MixedTextMasterData.GetValue("MenuDialogMsgResumeQuest"), name);

        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("MenuDialogTitleResumeQuest");
        impl.message_ = text;
        impl.callback_ = callback;
        impl.texts_[0] = "再開する";
        impl.texts_[1] = "再開しない";
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<Impl>(
                MenuCommonDialog.ShowYesNoDialog,
                impl));
    }

    /// <summary>
    /// Schedules a yes/no dialog with custom button labels and callback, returning before the user
    /// answers.
    /// </summary>
    public static void ConfirmDestroyQuest(Action<int> callback)
    {
        var impl = new Impl();
        impl.title_ = string.Empty;
        impl.message_ = MixedTextMasterData.GetValue("MenuDialogDestroyQuest");
        impl.callback_ = callback;
        impl.texts_[0] = "破棄する";
        impl.texts_[1] = "キャンセル";
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<Impl>(
                MenuCommonDialog.ShowYesNoDialog,
                impl));
    }

    /// <summary>
    /// Same dialog as ConfirmResumeQuest, but returned as a coroutine so the caller can yield until
    /// the user answers.
    /// </summary>
    public static IEnumerator ConfirmRestoreQuest(string name, Action<int> callback)
    {
        var text = string.Format(MixedTextMasterData.GetValue("MenuDialogMsgResumeQuest"), name);
        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("MenuDialogTitleResumeQuest");
        impl.message_ = text;
        impl.callback_ = callback;
        impl.texts_[0] = "再開する";
        impl.texts_[1] = "再開しない";
        yield return MenuCommonDialog.ShowYesNoDialog(impl);
    }

    /// <summary>
    /// The caller supplies the message text; the title comes from master data. The caller yields
    /// until the dialog closes.
    /// </summary>
    public static IEnumerator ConfirmRetireQuest(string message, Action<int> callback)
    {
        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("MenuDialogDestroyQuestTitle");
        impl.message_ = message;
        impl.callback_ = callback;
        impl.texts_[0] = "破棄する";
        impl.texts_[1] = "キャンセル";
        yield return MenuCommonDialog.ShowYesNoDialog(impl);
    }

    public static void ConfirmGacha(string title, string message, Action<int> callback)
    {
        var impl = new Impl();
        impl.title_ = title;
        impl.message_ = message;
        impl.callback_ = callback;
        impl.texts_[0] = "ＯＫ";
        impl.texts_[1] = "キャンセル";
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<Impl>(
                MenuCommonDialog.ShowYesNoDialog,
                impl));
    }

    /// <summary>
    /// An OK dialog with only the first label set and no callback, since ShowOkDialog never passes
    /// one.
    /// </summary>
    public static void ShortageGacha(string title, string message)
    {
        var impl = new Impl();
        impl.title_ = title;
        impl.message_ = message;
        impl.texts_[0] = "キャンセル";
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<Impl>(
                MenuCommonDialog.ShowOkDialog,
                impl));
    }

    /// <summary>
    /// The message receives the item name, the needed amount, the owned amount and what remains
    /// after spending. For example, need 3 and have 10 give 7 as the fourth format argument.
    /// </summary>
    public static void ConfirmEnhance(string itemName, int need, int have, Action<int> callback)
    {
        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("YaorozuRankUpConfirmTitle");
        impl.message_ = string.Format(MixedTextMasterData.GetValue("YaorozuRankUpConfirmMsg"), itemName, need, have, have - need);
        impl.callback_ = callback;
        impl.texts_[0] = "ランクアップ";
        impl.texts_[1] = "キャンセル";
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<Impl>(
                MenuCommonDialog.ShowYesNoDialog,
                impl));
    }

    /// <summary>
    /// No button labels are assigned, so both texts_ slots stay at their default when handed to
    /// ShowYesNo.
    /// </summary>
    public static IEnumerator ConfirmLeaveMulti(Action<int> callback)
    {
        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("MultiRoomLeaveCheckTitle");
        impl.message_ = MixedTextMasterData.GetValue("MultiRoomLeaveCheckText");
        impl.callback_ = callback;
        yield return MenuCommonDialog.ShowYesNoDialog(impl);
    }

    /// <summary>
    /// Yields until the user closes the dialog; no callback is involved.
    /// </summary>
    public static IEnumerator ShowHostLeftMulti()
    {
        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("MultiRoomLeaveCheckTitle");
        impl.message_ = MixedTextMasterData.GetValue("MultiRoomLeaveHostText");
        impl.callback_ = null;
        yield return MenuCommonDialog.ShowOkDialog(impl);
    }

    public static IEnumerator ShowDisconnectMulti()
    {
        var impl = new Impl();
        impl.title_ = MixedTextMasterData.GetValue("MultiRoomLeaveCheckTitle");
        impl.message_ = MixedTextMasterData.GetValue("MultiRoomDisconnectCheckText");
        impl.callback_ = null;
        yield return MenuCommonDialog.ShowOkDialog(impl);
    }

    /// <summary>
    /// Fire-and-forget OK dialog whose title is given by the caller.
    /// </summary>
    public static void ShowCompleteDisposal(string title)
    {
        var impl = new Impl();
        impl.title_ = title;
        impl.message_ = MixedTextMasterData.GetValue("MenuDialogCompleteDisposal");
        var work = TopDialogManager.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
        work.SetCoroutine(
            new MenuCoroutineFunc<Impl>(
                MenuCommonDialog.ShowOkDialog,
                impl));
    }

    /// <summary>
    /// Passes only the first label, texts_[0], as the button text. impl.callback_ is never
    /// forwarded from here.
    /// </summary>
    private static IEnumerator ShowOkDialog(Impl impl)
    {
        MenuCommonDialog.isShowing_ = true;
        yield return TopDialogManager.Instance.ShowOk(impl.title_, impl.message_, impl.texts_[0], null);
        MenuCommonDialog.isShowing_ = false;
    }

    /// <summary>
    /// Sets the flag, waits for TopDialogManager to finish the yes/no dialog, then clears the flag.
    /// The callback is forwarded to ShowYesNo.
    /// </summary>
    private static IEnumerator ShowYesNoDialog(Impl impl)
    {
        MenuCommonDialog.isShowing_ = true;
        yield return TopDialogManager.Instance.ShowYesNo(impl.title_, impl.message_, impl.callback_, impl.texts_[0], impl.texts_[1], null);
        MenuCommonDialog.isShowing_ = false;
    }

    /// <summary>
    /// Built on the first large dialog and then kept for every later one for the life of the
    /// program.
    /// </summary>
    private static LargeParam largeParam_ = null;

    /// <summary>
    /// Same flag handling as the other show coroutines, plus a one-time lookup of the layout data
    /// the large dialog needs.
    /// </summary>
    private static IEnumerator ShowLargeOkDialog(Impl impl)
    {
        MenuCommonDialog.isShowing_ = true;

        if (MenuCommonDialog.largeParam_ == null)
        {
            // 事前生成
            var origin = ResourceLoader.Load<GameObject>("UI/Information/InformationDetail", ResourceLoader.DataFolder.Root);
            // The prefab's scroll view, its vertical scrollbar and the message layout are found by
            // fixed child paths. These paths must match the prefab's hierarchy.
            var origRoot = origin.transform as RectTransform;
            var origScrView = origRoot.Find("ContentSpace/ScrollView") as RectTransform;
            var origMsgText = origScrView.Find("Viewport/Layout") as RectTransform;
            var origScrBar = origScrView.Find("Scrollbar Vertical") as RectTransform;
            // The large dialog's size is the prefab root's size with 33 units added to the height.
            MenuCommonDialog.largeParam_ =
                new LargeParam(
                    new Vector2(
                        origRoot.sizeDelta.x,
                        origRoot.sizeDelta.y + 33f),
                    origScrView,
                    origScrBar,
                    origMsgText);
        }

        yield return TopDialogManager.Instance.ShowLargeOk(
            impl.title_,
            impl.message_,
            MenuCommonDialog.largeParam_.sizeDelta_,
            MenuCommonDialog.largeParam_.rectParam_,
            impl.texts_[0],
            null);

        MenuCommonDialog.isShowing_ = false;
    }

    /// <summary>
    /// Public entry point that builds an Impl with no button labels and yields the OK dialog.
    /// </summary>
    public static IEnumerator ShowOkDialog(string title, string message)
    {
        var impl = new Impl();
        impl.title_ = title;
        impl.message_ = message;
        yield return MenuCommonDialog.ShowOkDialog(impl);
    }

    /// <summary>
    /// Yields the yes/no dialog with default labels. callback receives the answer.
    /// </summary>
    public static IEnumerator ShowYesNoDialog(string title, string message, Action<int> callback)
    {
        var impl = new Impl();
        impl.title_ = title;
        impl.message_ = message;
        impl.callback_ = callback;
        yield return MenuCommonDialog.ShowYesNoDialog(impl);
    }

    /// <summary>
    /// Only public way to reach the large OK dialog.
    /// </summary>
    public static IEnumerator ShowLargeOkDialog(string title, string message)
    {
        var impl = new Impl();
        impl.title_ = title;
        impl.message_ = message;
        yield return MenuCommonDialog.ShowLargeOkDialog(impl);
    }

    /// <summary>
    /// Holds the cached size and the scroll-area rectangles passed to ShowLargeOk.
    /// </summary>
    private class LargeParam
    {
        public readonly Vector2 sizeDelta_;
        public readonly TopDialogMessage.RectParameter rectParam_;
        public LargeParam(Vector2 sizeDelta, RectTransform scrView, RectTransform scrBar, RectTransform msgText)
        {
            this.sizeDelta_ = sizeDelta;
            this.rectParam_ = new TopDialogMessage.RectParameter(scrView, scrBar, msgText);
        }
    }

    /// <summary>
    /// Bundles the arguments for one dialog. texts_ always has two slots: [0] is the first button
    /// label and [1] the second. Any slot not assigned stays null.
    /// </summary>
    private class Impl
    {
        public string title_;
        public string message_;
        public Action<int> callback_;
        public string[] texts_;
        public Impl()
        {
            this.title_ = string.Empty;
            this.message_ = string.Empty;
            this.callback_ = null;
            this.texts_ = new string[2];
        }
    }
}
