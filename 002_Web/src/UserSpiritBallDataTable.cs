/*
 * Routes spirit ball changes to the player record in LoadUserData instead of keeping a table of
 * its own. ID 1 selects the value balls and any other ID selects the free balls, while the stock
 * is always the combined total whatever the ID. Subtraction reuses the add path with a negated
 * amount. No ownership cap is applied here, so any limits depend on the player record.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 精霊玉.
/// </summary>
public class UserSpiritBallDataTable : UserItemDataTableBase
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserSpiritBallDataTable(UserPossessionData possessions) : base(possessions) { }

    //-------------------------------------------------------------------------
    // プライベートメソッド
    //-------------------------------------------------------------------------

    private void Add(int id, int num)
    {
        // AddItem(1, 5) adds 5 value balls, while AddItem(2, -3) passes -3 to the free balls.
        if(id == 1)
        {
            LoadUserData.Player.AddValueSpiritBall(num);
        }
        else
        {
            LoadUserData.Player.AddFreeSpiritBall(num);
        }
    }
    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    public override int GetStockNum(int id)
    {
        // The ID is ignored, so AddItem reports a change whenever the total moves, whichever kind
        // changed.
        return LoadUserData.Player.AllSpiritBall;
    }

    protected override void AddItemImpl(int id, int num, object option)
    {
        Add(id, num);
    }

    protected override void SubItemImpl(int id, int num, object option)
    {
        // Negated back, so the player record receives a negative amount.
        Add(id, -num);
    }

    public override void Clear()
    {
        LoadUserData.Player.ClearSpiritBall();
    }   

    public override bool RemoveItem(int id)
    {
        throw new ArgumentException("can not remove spiritball");        
    }

    public override bool IsValidItem(int id)
    {
        // Every ID is accepted.
        return true;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return SpiritBallItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        // Purchases are recorded as value balls and every other acquisition method as free balls.
        if (how == Web.Reward.How.Purchase)
        {
            if (reward.value_spirit_balls == null)
            {
                reward.value_spirit_balls = new List<Web.Reward.ValueSpiritBall>();
            }
            reward.value_spirit_balls.Add(new Web.Reward.ValueSpiritBall() { item_num = master.itemNum_, how = how.ToString() });
        }
        else
        {
            if (reward.free_spirit_balls == null)
            {
                reward.free_spirit_balls = new List<Web.Reward.FreeSpiritBall>();
            }
            reward.free_spirit_balls.Add(new Web.Reward.FreeSpiritBall() { item_num = master.itemNum_, how = how.ToString() });
        }
    }
}
