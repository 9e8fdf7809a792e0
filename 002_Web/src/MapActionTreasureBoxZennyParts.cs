/*
 * Handles the zenny-contribution variant of the multi treasure box: players donate fixed amounts
 * toward a shared total kept in a local variable, and the box completes once that total reaches
 * the master data's unlock number. SetUp binds the supply buttons, and when at most one person is
 * counted it also fetches the current total from the server. Each button press opens a yes/no
 * dialog. Confirming runs SupplyZenny, which waits for any running fetch, posts the contribution,
 * deducts the zenny used, and raises the local total only when the server's total is higher.
 * UnderSyncServer and IsOpeningConfirmDialog coordinate these coroutines with the dialog and
 * Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Web;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MapActionTreasureBoxZennyParts : MapActionTreasureBoxUnlockParts
{
    /// <summary>
    /// Finds the instance the window's SetUp created and named "MultiOpenSupply" under the parent
    /// transform.
    /// </summary>
    private CachedComponentFinder<Transform> cachedRoot_ = new CachedComponentFinder<Transform>("MultiOpenSupply");
    private CachedComponentFinder<Transform> cachedConsume_ = new CachedComponentFinder<Transform>("Consume");
    private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedNumText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("Own/Body/After/CountLack");
    private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedUnlockNumText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("Own/Body/Before/Count");

    public MapActionTreasureBoxZennyParts(Transform parent) : base(parent) { }

    protected override Transform Root
    {
        get { return cachedRoot_.GetComponent(parent_); }
    }
    private Transform Consume { get { return cachedConsume_.GetComponent(Root); } }
    private Button[] cachedButtons_;
    /// <summary>
    /// Looked up once and cached, and includes inactive buttons.
    /// </summary>
    private Button[] Buttons { get { return cachedButtons_ ?? (cachedButtons_ = Root.Find("Consume/Select").GetComponentsInChildren<Button>(true)); } }

    protected override TMPro.TextMeshProUGUI CurrentNumText { get { return cachedNumText_.GetComponent(Consume); } }
    private TMPro.TextMeshProUGUI UnlockNumText { get { return cachedUnlockNumText_.GetComponent(Consume); } }

    /// <summary>
    /// SetUp and SetButtonInteractable index this array by button position, so there must not be
    /// more buttons than entries.
    /// </summary>
    private static readonly int[] SupplyNums = new[]
    {
        100,
        500,
        1000,
        5000
    };

    /// <summary>
    /// The displayed total is capped at the amount needed. For example, 3500 contributed toward
    /// 3000 shows 3000.
    /// </summary>
    protected override int GetCurrentNum()
    {
        return Mathf.Min(UnlockNeedNum, base.GetCurrentNum());
    }
    private bool UnderSyncServer { get; set; }

    private bool IsOpeningConfirmDialog { get; set; }

    public override void SetUp(MapActionMultiTreasureBoxMasterData masterData, MapAction action)
    {
        base.SetUp(masterData, action);
        // Cleared on each setup so Clear does not hide a dialog from an earlier opening.
        IsOpeningConfirmDialog = false;

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Copied per iteration so each listener captures its own amount.
            var temp = SupplyNums[i];
            var button = Buttons[i];
            button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = temp.ToString();

            // The parts object is reused across openings, so old listeners are removed before
            // adding new ones.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                SupplyButtonAction(LocalVariable.Variables, temp, UnlockNeedNum);
            });
        }

        SetButtonInteractable(masterData.unlockNum_);
        UnlockNumText.text = masterData.unlockNum_.ToString();
        Update();

        // Fetches the server total in the background. SupplyZenny waits on UnderSyncServer so it
        // does not post while this is running.
        if (GetPeopleNum() <= 1)
        {
            Observable.FromCoroutine(() => WaitForGetContributedZenny()).Subscribe(_ => { });
        }
    }

    /// <summary>
    /// The finally block clears UnderSyncServer on every exit, including the early yield breaks for
    /// missing game data or a request error.
    /// </summary>
    private IEnumerator WaitForGetContributedZenny()
    {
        UnderSyncServer = true;
        try
        {
            var game = MapBody.GetGameData();
            if (game == null)
            {
                yield break;
            }
            var request = new RequestMultiQuestActionMultiTreasureBoxCurrentContributedZenny(
                game.QuestData.MasterData.id_,
                ApMasterData.Id,
                TreasureMasterData.id_,
                LocalVariable.UniqId
                );
            var op = new QuestWebOperator<ResponseMultiQuestActionMultiTreasureBoxCurrentContributedZenny>(
                request,
                QuestWebOperatorErrorFollow.DisableUI
                );
            yield return op;
            if (op.Error)
            {
                yield break;
            }

            ResponseMultiQuestActionMultiTreasureBoxCurrentContributedZenny response = op.Success;
            // The local total is only ever raised, never lowered, by a server value.
            if (GetCurrentNum() < response.total_zenny)
            {
                LocalVariable.Variables.SetValue(multiTreasureBoxUnlockNumId_, response.total_zenny, true);
            }
        }
        finally
        {
            UnderSyncServer = false;
        }
    }

    /// <summary>
    /// Only the remaining amount is charged. For example, with an unlock number of 3000, a current
    /// total of 2800, and the 500 button, remainingNum is 200 and usePoint is 200, while the dialog
    /// message still shows 500.
    /// </summary>
    private void SupplyButtonAction(VariableData localVariable, int supplyNum, int unlockNum)
    {
        if (GameData != null)
        {
            var currentNum = GetCurrentNum();
            var remainingNum = Mathf.Max(0, unlockNum - currentNum);
            var usePoint = Mathf.Min(supplyNum, remainingNum);
            // 募金
            string title = MixedTextMasterData.GetValue("MultiTBoxZennyDialogTitle");
            string message = string.Format(MixedTextMasterData.GetValue("MultiTBoxZennyDialogMsg"), supplyNum);
            IsOpeningConfirmDialog = true;
            SingletonBehaviour<TopDialogManager>.Instance.OnShowYesNo(
                    title,
                    message,
                    dialogIndex =>
                    {
                        // Only dialogIndex 1 starts the contribution. Any other index just closes
                        // the dialog.
                        if (dialogIndex == 1)
                        {
                            SingletonBehaviour<MapActionExecuter>.Instance.ExecuteCoroutine(SupplyZenny(localVariable, usePoint, unlockNum));
                        }
                        IsOpeningConfirmDialog = false;
                    },
                    null);
        }
    }

    private IEnumerator SupplyZenny(VariableData localVariable, int usePoint, int unlockNum)
    {
        // Waits for the background total fetch to finish before posting.
        yield return new WaitUntil(() => !UnderSyncServer);
        var request = new RequestMultiQuestactionmultiTreasureBoxContributeZenny()
        {
            quest_id = MapBody.GetQuestID(),
            zenny = usePoint,
            action_point_id = (ApMasterData == null) ? 0 : ApMasterData.Id,
            treasure_box_id = TreasureMasterData.id_,
            unique_variable_id = LocalVariable.UniqId,
        };

        var webOperator = new QuestWebOperator<ResponseMultiQuestactionmultiTreasureBoxContributeZenny>(request);
        yield return webOperator;
        // If there is no successful response, the method stops without deducting zenny or changing
        // the total.
        var response = webOperator.Success;
        if (response == null)
        {
            yield break;
        }

        // Deducts the amount the server reports as used, which may differ from usePoint.
        GameData.UseZenny(response.used_zenny);
        if (GetCurrentNum() < response.total_zenny)
        {
            localVariable.SetValue(multiTreasureBoxUnlockNumId_, response.total_zenny, true);
        }
        // Button states are refreshed from the updated total.
        SetButtonInteractable(unlockNum);
        SingletonBehaviour<MapHud>.Instance.ShowActionHeader(MapAbilityFilterType.MultiTreasureZenny);
        AudioManager.PlaySe(Se.SMoney);
    }

    /// <summary>
    /// A button is enabled when the player's zenny covers the smaller of its amount and the
    /// remaining need. For example, with 200 remaining, the 5000 button needs only 200.
    /// </summary>
    private void SetButtonInteractable(int unlockNum)
    {
        int currentNum = 0;
        LocalVariable.Variables.TryGetValue(multiTreasureBoxUnlockNumId_, out currentNum);
        var remainingNum = Mathf.Max(0, unlockNum - currentNum);
        for (int j = 0; j < Buttons.Length; j++)
        {
            var button = Buttons[j];
            button.interactable = (LoadUserData.Player.Zenny >= Mathf.Min(SupplyNums[j], remainingNum));
        }
    }

    /// <summary>
    /// Closes an open confirmation dialog so it cannot start a contribution after the parts are
    /// cleared.
    /// </summary>
    public override IEnumerator Clear()
    {
        if (IsOpeningConfirmDialog)
        {
            SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();
        }
        return base.Clear();
    }

    /// <summary>
    /// Sets the completion flag once, when the contributed total reaches the unlock number and the
    /// flag is not already set.
    /// </summary>
    protected override void SetMultiTreasureBoxCompleteId()
    {
        var v = LocalVariable.Variables;
        var complete = v.IsVariableReachTo(MapActionTreasureBoxUnlockParts.multiTreasureBoxUnlockNumId_, this.TreasureMasterData.unlockNum_);
        if (complete && !v.HasVariable("__multiTreasureBoxComplete__"))
        {
            v.SetValue("__multiTreasureBoxComplete__", 1, true);
        }
    }
}
