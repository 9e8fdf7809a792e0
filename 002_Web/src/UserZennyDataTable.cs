/*
 * Lets the shared item-table base treat zenny as an item by reading and writing
 * LoadUserData.Player.Zenny; the id argument is ignored throughout.
 */
using System;

public class UserZennyDataTable : UserItemDataTableBase
{
    public UserZennyDataTable(UserPossessionData possessions) : base(possessions) { }

	public int Zenny
	{
		get { return LoadUserData.Player.Zenny; }
		private set { LoadUserData.Player.Zenny = value; }
	}

	public override int GetStockNum(int id) { return Zenny; }

	/// <summary>
	/// No floor here: subtracting 500 from 300 stores -200; only DisplayZenny clamps.
	/// </summary>
	protected override void SubItemImpl(int id, int num, object option)
	{
		Zenny -= num;
	}

	protected override void AddItemImpl(int id, int num, object option)
	{
		Zenny += num;
	}

	public override bool RemoveItem(int id)
	{
		throw new ArgumentException("can not remove zenny");
	}

	public override bool IsValidItem(int id)
	{
		return true;
	}

	public override ItemData LoadItemData(int idOrAmount)
	{
		return ZennyItemData.Load(idOrAmount);
	}

	public override void Clear()
	{
		Zenny = 0;
	}

	public override int MaxDisplayNum(int id)
	{
		return Singleton<PlayerDataMaximum>.Instance.zennyMaximum;
	}

	/// <summary>
	/// Sums into got_zenny, so several zenny entries in one reward add up.
	/// </summary>
	protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
	{
		reward.got_zenny += master.itemNum_;
	}

}
