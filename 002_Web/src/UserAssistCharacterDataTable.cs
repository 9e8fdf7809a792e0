/*
 * Keeps the assist characters the player owns as a set keyed by character ID, built on the generic
 * item table. Ownership is all or nothing: every held character reports a stock of 1, and setting
 * a count does nothing. Adding a character already held therefore leaves the stock unchanged, and
 * AddItem returns false. New entries come from LoadItem, which the base add path calls only for
 * IDs not yet in the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UserAssistCharacterDataTable : UserItemDataTableBase<MenuAssistCharacterData>
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserAssistCharacterDataTable(UserPossessionData possessions) : base(possessions) { }


    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    protected override int GetStockNumOf(MenuAssistCharacterData item)
    {
        // Any held character counts as one, whatever amount was added.
        return 1;
    }

    /// <summary>
    /// Counts are fixed, so the clamped amount the base passes in is discarded.
    /// </summary>
    protected override void SetStockNumOf(MenuAssistCharacterData item, int num)
    {
    }

    protected override MenuAssistCharacterData LoadItem(int id)
    {
        var assistData = AssistCharacterData.Load(id);
        if (assistData == null)
        {
            return null;
        }

        // Table.Count is read before the base adds the entry, so the first character loaded gets
        // 0, the second 1, and so on.
        var data = new MenuAssistCharacterData(assistData, Table.Count);
        data.InParty = false;

        // Each character newly added marks the menu local data as needing an update.
        Singleton<MenuLocalDataUtility>.Instance.NeedUpdate();

        return data;
    }

    public void Init(int[] assistCharacters)
    {
        // Nothing clears the table before the loop, so characters already held stay. IDs with no
        // AssistCharacterData are skipped because LoadItem returns null.
        foreach (var character in assistCharacters.SelfOrEmpty())
        {
            AddItem(character, 1);
        }
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool IsValidItem(int id)
    {
        return AssistCharacterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return AssistCharacterItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        // The list is created on first use, so several rewards can be appended to the same reward
        // object.
        if (reward.assist_characters == null)
        {
            reward.assist_characters = new List<Web.Reward.AssistChara>();
        }
        reward.assist_characters.Add(new Web.Reward.AssistChara() { item_id = master.itemId_, how = how.ToString() });
    }
}
