/*
 * Keeps the player's characters as a list with at most one entry per master id. AddItem merges
 * into an existing entry or builds a new one from master data, equipment and likability. Init
 * rebuilds the list from a save download in creation order, while the item-table overrides let the
 * shared base add characters but reject decreasing or removing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Web;

public class UserYaorozuDataTable : UserItemDataTableBase
{
	public UserYaorozuDataTable(UserPossessionData possessions)
		: base(possessions)
	{
		Table = new List<MenuCharacterData>();
	}

	/// <summary>
	/// Lookups scan this list linearly by master id.
	/// </summary>
	List<MenuCharacterData> Table { get; set; }

	public IEnumerable<MenuCharacterData> Values { get { return Table; } }


	public int Count { get { return Table.Count; } }

	public bool Exists(int id)
	{
		return GetItemOrDefault(id) != null;
	}

	public override void Clear()
	{
		Table.Clear();
	}

	public MenuCharacterData GetItemOrDefault(int id)
	{
		return Table.FirstOrDefault(y => y.Data.MasterId == id);
	}

	/// <summary>
	/// Always 0 or 1, since a master id never gets two entries.
	/// </summary>
	public override int GetStockNum(int id) { return GetItemOrDefault(id) != null ? 1 : 0; }

	protected override void AddItemImpl(int id, int level, object option)
	{
		// A missing or differently typed option falls back to all zeros.
		var opt = option as AddOption;
		if (opt == null) { opt = new AddOption(); }

		AddItem(id, level, opt.exp_, opt.stock_, opt.enhanceRank_, opt.equipment1_, opt.equipment2_);
	}

	protected override void SubItemImpl(int id, int num, object option)
	{
		throw new InvalidOperationException("can not decrease yaorozu");
	}

	public override bool RemoveItem(int id)
	{
		throw new InvalidOperationException("can not remove yaorozu");
	}

	/// <summary>
	/// Returns true only when a new entry is added. An existing entry keeps the higher level and
	/// exp and takes the new stock value; an unknown master id adds nothing.
	/// </summary>
	public bool AddItem(int id, int level, int exp, int stock, int enhanceRank, int equipment1, int equipment2)
	{
		var past = GetItemOrDefault(id);
		if (past != null)
		{
			if (past.Data.Level < level) { past.Data.SetLevel(level); }
			if (past.Data.Exp < exp) { past.Data.Exp = exp; }
			past.Data.SetStockedValue(stock);
			return false;
		}

		var add = Create(id, level, exp, stock, enhanceRank, equipment1, equipment2, Possessions.EquipList);
		if (add == null) { return false; }

		Table.Add(add);
		Singleton<MenuLocalDataUtility>.Instance.NeedUpdate();
		return true;
	}

	MenuCharacterData Create(int id, int level, int exp, int stock, int enhanceRank, int equipment1, int equipment2, UserEquipmentDataTable equipList)
	{
		EquipmentData equip1 = equipList.GetItemOrDefault(equipment1).N(x => x.Data);
		EquipmentData equip2 = equipList.GetItemOrDefault(equipment2).N(x => x.Data);

		YaorozuMasterData mdata = YaorozuMasterData.Load(id);
		if (mdata == null) { return null; }

		YaorozuData data = new YaorozuData(YaorozuMasterData.Load(id), new EquipmentData[] { equip1, equip2 });
		data.SetRank(enhanceRank);
		data.SetStockedValue(stock);
		data.SetLevel(level);
		data.SetLikability(Possessions.YaorozuLikabilityList.GetLikability(id));
		data.Exp = exp;

		// Table.Count is the position the entry will take, since AddItem appends it right after.
		return new MenuCharacterData(data, Table.Count) { InParty = false, InSally = false };
	}

	public void Init(ResponseSaveDataDownload.Yaorozu[] yaorozus, UserEquipmentDataTable equipList)
	{
		Clear();
		if (yaorozus == null) { return; }

		// Sorts the caller's array in place, oldest first, so entries are appended and numbered in
		// creation order.
		Array.Sort(yaorozus ,(a, b) => { return DateTimeSort(a.created_at, b.created_at); });

		foreach (var yaorozu in yaorozus)
		{
			AddItem(yaorozu.id, yaorozu.level, yaorozu.exp, yaorozu.stock, yaorozu.material_enhance_rank, yaorozu.equipment_1, yaorozu.equipment_2);
		}
	}

	public override bool IsValidItem(int id)
	{
		return YaorozuMasterData.Load(id) != null;
	}

	public override ItemData LoadItemData(int idOrAmount)
	{
		return YaorozuItemData.Load(idOrAmount);
	}

	/// <summary>
	/// Unparsable dates sort first: with a unparsable it returns -1; otherwise, with b unparsable,
	/// it returns 1.
	/// </summary>
	static int DateTimeSort(string a, string b)
	{
		DateTime adate;
		if (!DateTime.TryParse(a, out adate)) { return -1; }

		DateTime bdate;
		if (!DateTime.TryParse(b, out bdate)) { return 1; }

		return DateTime.Compare(adate, bdate);
	}

	/// <summary>
	/// Creates the reward list on first use and records the character as new, with how stored as
	/// its enum name.
	/// </summary>
	protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Reward.How how, ref Reward reward)
	{
		if (reward.yaorozus == null)
		{
			reward.yaorozus = new List<Reward.Yaorozu>();
		}

		reward.yaorozus.Add(new Reward.Yaorozu() { id = master.itemId_, is_new = true, how = how.ToString() });
	}

	public class AddOption
	{
		public readonly int exp_;
		public readonly int stock_;
		public readonly int enhanceRank_;
		public readonly int equipment1_;
		public readonly int equipment2_;

		public AddOption(int exp = 0, int stock = 0, int enhanceRank = 0, int equip1 = 0, int equip2 = 0)
		{
			exp_ = exp;
			stock_ = stock;
			enhanceRank_ = enhanceRank;
			equipment1_ = equip1;
			equipment2_ = equip2;
		}
	}

}
