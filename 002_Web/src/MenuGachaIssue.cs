/*
 * Loads the gacha discharge master data once into groups keyed by discharge id, each with its
 * weight sum. It then shows the issue flow: a pattern list dialog, followed by a probability
 * dialog for the chosen pattern. isDoCoroutine_ is one busy flag shared by the loading coroutine
 * and the dialog flow, so Setup and ShowIssueDialog refuse to start while either is running, and
 * IsActive reports that flag. The flow emits true on OnChangeGachaIssueAnimatorState when it
 * begins and false in a finally block when it ends. GetWeightMessages combines pattern weights
 * with item weights into per-item probabilities grouped by rarity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public class MenuGachaIssue
{
    private Transform parent_;
    /// <summary>
    /// Maps a discharge id to its rows and their weight total. Only SetupCoroutine fills it.
    /// </summary>
    private Dictionary<int, MasterList> dict_;
    private bool isSetup_;
    private bool isDoCoroutine_;
    private MenuGachaIssueDischargePatternListDialog cachedIssueListDialog_ = null;
    /// <summary>
    /// The dialog is created under parent_ on first use and reused on every later call.
    /// </summary>
    private MenuGachaIssueDischargePatternListDialog IssueListDialog
    {
        get
        {
            return cachedIssueListDialog_ ?? (cachedIssueListDialog_ = MenuGachaIssueDischargePatternListDialog.Create(parent_));
        }
    }

    private MenuGachaIssueProbabilityDialog cachedIssueProbabilityDialog_ = null;
    private MenuGachaIssueProbabilityDialog IssueProbabilityDialog
    {
        get
        {
            return cachedIssueProbabilityDialog_ ?? (cachedIssueProbabilityDialog_ = MenuGachaIssueProbabilityDialog.Create(parent_));
        }
    }

    private Subject<bool> onChangeGachaIssueAnimatorState_ = new Subject<bool>();
    public System.IObservable<bool> OnChangeGachaIssueAnimatorState { get { return onChangeGachaIssueAnimatorState_.AsObservable(); } }

    /// <summary>
    /// True while the data is loading or the dialog flow runs; MenuGacha skips plate handling while
    /// it is true.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return isDoCoroutine_;
        }
    }

    public MenuGachaIssue(Transform parent)
    {
        parent_ = parent;
        dict_ = new Dictionary<int, MasterList>();
        isDoCoroutine_ = false;
        isSetup_ = false;
    }


    // 今は必要なら読み込むタイミング.
    public void Setup()
    {
        if (isSetup_)
        {
            return;
        }
        // Because isSetup_ is checked first, calls made after a successful load do nothing, and
        // calls made during a load do nothing either.
        if (isDoCoroutine_)
        {
            return;
        }
        isDoCoroutine_ = true;

        // Cleared before loading so that rows are not added twice to groups left over from
        // earlier.
        dict_.Clear();
        MenuCoroutineComponent component = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
        component.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
    }

    private IEnumerator SetupCoroutine()
    {
        isDoCoroutine_ = true;

        var masters = GachaDischargeMasterDataBundle.Load();

        // Waits one frame after Load before building the groups.
        yield return null;

        foreach (var data in masters.values_)
        {
            MasterList masterList;
            if (!dict_.TryGetValue(data.gachaDischargeId_, out masterList))
            {
                masterList = new MasterList();
                dict_[data.gachaDischargeId_] = masterList;
            }
            // Zero-weight rows add nothing to the sum; they stay in list_ but are filtered out
            // when probabilities are built.
            masterList.weightSum_ += data.weight_;
            // Each pair loads its ItemData from the row's item type and id when it is constructed.
            masterList.list_.Add(new DischargeItemPair(data));
        }
        isDoCoroutine_ = false;
        isSetup_ = true;
    }

    public void ShowIssueDialog(string title, MenuGachaData gachaData)
    {
        // Requests made before loading finishes are ignored rather than queued.
        if (!isSetup_)
        {
            return;
        }
        if (isDoCoroutine_)
        {
            return;
        }
        // Set here, synchronously, so that a second call in the same frame returns before the
        // coroutine has started.
        isDoCoroutine_ = true;
        
        MenuCoroutineComponent component = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
        component.SetCoroutine(new MenuCoroutineFunc<string, MenuGachaData>(
            WaitForShowIssueDialog,
            title,
            gachaData));
    }


    private IEnumerator WaitForShowIssueDialog(string title, MenuGachaData gacha)
    {
        isDoCoroutine_ = true;
        onChangeGachaIssueAnimatorState_.OnNext(true);
        try
        {
            // The list dialog's buttons fill this Ref; it stays null when the user backs out.
            var master = new Ref<GachaDischargePatternMasterData>();
            yield return IssueListDialog.WaitForShowIssueList(gacha, master);

            // ダイアログから抜けた.
            if (RefEx.Get(master) == null)
            {
                yield break;
            }
            yield return IssueProbabilityDialog.WaitForShow(title, master,
                GetWeightMessages(master));
        }
        finally
        {
            // Also runs on the early yield break, so cancelling from the list still reactivates
            // the menu and clears the busy flag.
            onChangeGachaIssueAnimatorState_.OnNext(false);
            isDoCoroutine_ = false;
        }
    }

    /// <summary>
    /// 表示対象ダイアログの作成
    /// </summary>
    private Dictionary<RarityValue.Type, List<KeyValuePair<DischargeItemPair, float>>> GetWeightMessages(
        GachaDischargePatternMasterData dischargePattern)
    {
        // An item's probability is its share of its group times the group's share of the pattern.
        // For example, pattern weights 3 and 1 give the first group 0.75; in that group, weights
        // 2, 2 and 4 (sum 8) give the weight-4 item 4 × 0.75 / 8 = 0.375.
        var idWeightPairs = dischargePattern.GetIdWeightPairs().ToArray();
        var totalWeight = idWeightPairs.Sum(x => x.Value);

        var keyValuePair =
            new Dictionary<RarityValue.Type, List<KeyValuePair<DischargeItemPair, float>>>();

        foreach (var idWeightPair in idWeightPairs)
        {
            var weight = (float)idWeightPair.Value / totalWeight;

            // Ids with no loaded group are skipped, and their share is simply not shown.
            var masterList = dict_.GetValueOrDefault(idWeightPair.Key);
            if (masterList == null)
            {
                continue;
            }
            // 重みが0のものは除去.
            foreach (var x in masterList.list_.Where(y => y.data_.weight_ > 0))
            {
                var each = x.data_.weight_ * weight / masterList.weightSum_;
                var list = keyValuePair.GetValueOrNew(x.data_.itemRarity_,
                        () => new List<KeyValuePair<DischargeItemPair, float>>());
                list.Add(new KeyValuePair<DischargeItemPair, float>(x, each));
            }
        }

        // 各リストをソート.
        foreach (var list in keyValuePair.Values)
        {
            // Higher probability comes first; ties are ordered by ascending discharge id.
            list.Sort((a, b) =>
            {
                int c = MenuProperty.Descending(a.Value, b.Value);
                if (c != 0)
                {
                    return c;
                }
                return MenuProperty.Ascending(a.Key.data_.id_, b.Key.data_.id_);
            });
        }

        return keyValuePair;
    }

    /// <summary>
    /// Pairs a discharge row with the item data loaded for it.
    /// </summary>
    public class DischargeItemPair
    {
        public readonly GachaDischargeMasterData data_;
        public readonly ItemData item_;

        public DischargeItemPair(GachaDischargeMasterData data)
        {
            this.data_ = data;
            this.item_ = ItemData.LoadItem(data.itemType_, data.itemId_);
        }
    }
    /// <summary>
    /// All rows of one discharge id, plus the total of their weights, used as the divisor in
    /// GetWeightMessages.
    /// </summary>
    private class MasterList
    {
        public List<DischargeItemPair> list_;
        public float weightSum_;

        public MasterList()
        {
            list_ = new List<DischargeItemPair>();
            weightSum_ = 0.0f;
        }
    }
}
