/*
 * Serializable quest state beyond the party. QuestItemCacheData mirrors a DropItemData, and
 * MapItemCacheData holds a map item count clamped to its type's maximum. QuestStatusCacheData
 * snapshots quest progress (distance, purify points, bonuses, shop limits, drop history, guide
 * point) from the live game. Its SetData pulls from MapBody and also pushes walked distance into
 * LocalSaveData.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityObject = UnityEngine.Object;
using System.Linq;

[Serializable]
public class QuestItemCacheData
{
	#region variables
	[SerializeField]
	string type_;
	/// <summary>
	/// Parsed form of type_. It has no SerializeField, so after loading it is empty until the first
	/// read of Type fills it.
	/// </summary>
	ItemType? typeCache_;

	[SerializeField]
	int id_;

	[SerializeField]
	int num_;

	[SerializeField]
	int stockNum_;

	[SerializeField]
	int exp_;

	[SerializeField]
	Web.ItemInfo convertItem_;
	#endregion	variables

	#region accessor
	/// <summary>
	/// The type is stored as its enum name so it serializes as text. The getter parses type_ once
	/// with Enum.Parse, which throws if the text is null or not an ItemType name. The setter
	/// updates both forms.
	/// </summary>
	public ItemType Type
	{
		get
		{
			if(!typeCache_.HasValue)
			{
				typeCache_	= (ItemType)Enum.Parse(typeof(ItemType),type_);
			}
			return	typeCache_.Value;
		}
		set
		{
			typeCache_	= value;
			type_		= typeCache_.ToString();
		}
	}

	public int Id { get { return id_; } set { id_ = value; } }

	public int Num { get { return num_; } set { num_ = value; } }

	public int StockNum { get { return stockNum_; } set { stockNum_ = value; } }

	public int Exp { get { return exp_; } set { exp_ = value; } }

	/// <summary>
	/// True when StockNum is 0.
	/// </summary>
	public bool IsNew { get { return stockNum_ == 0; } }

	public Web.ItemInfo ConvertItem { get { return convertItem_; } set { convertItem_ = value; } }
	#endregion	accessor

	#region methods
	/// <summary>
	/// Create and ToDropItem copy the same six fields, one in each direction.
	/// </summary>
	public static QuestItemCacheData Create(DropItemData itemHistoty)
	{
		var result	=
		new QuestItemCacheData{
			Type		= itemHistoty.Type,
			Id			= itemHistoty.Id,
			Num			= itemHistoty.Num,
			StockNum	= itemHistoty.StockValue,
			Exp			= itemHistoty.Exp,
			ConvertItem	= itemHistoty.ConvertItem,
		};
		return	result;
	}

	public static DropItemData ToDropItem(QuestItemCacheData item)
	{
		var result	=
		new DropItemData(
			item.Type,
			item.Id,
			item.Num,
			item.StockNum,
			item.Exp,
			item.ConvertItem
		);
		return	result;
	}

	public override string ToString()
	{
		return	"Type:{0},Id:{1},Num:{2},Stock:{3},Exp:{4}".Formats(Type,Id,Num,StockNum,Exp);
	}
	#endregion	methods
}

public static class QuestItemCacheDataEx
{
	#region methods
	public static DropItemData ToDropItem(this QuestItemCacheData item)
	{
		return	QuestItemCacheData.ToDropItem(item);
	}
	#endregion	methods
}

[Serializable]
public class MapItemCacheData
{
	#region variables
	[SerializeField]
	int itemId_;

	[SerializeField]
	int itemNum_;
	#endregion	variables

	#region constructor
	/// <summary>
	/// Clamps num through SetItemNum.
	/// </summary>
	public MapItemCacheData(int id, MapItemType type, int num)
	{
		itemId_	= id;
		SetItemNum(type, num);
	}

	/// <summary>
	/// Stores num as given, with no clamping.
	/// </summary>
	public MapItemCacheData(int id, int num)
	{
		itemId_		= id;
		ItemNum		= num;
	}
	#endregion	constructor

	#region accessor
	public int ItemId { get { return itemId_; } set { itemId_ = value; } }

	public int ItemNum { get { return itemNum_; } private set { itemNum_ = value; } }
	#endregion	accessor

	#region methods
	/// <summary>
	/// Clamps to the range 0 to MapItemProperty.GetMaxCount(type). For example, with a maximum of
	/// 99, a value of 120 becomes 99 and -5 becomes 0.
	/// </summary>
	public void SetItemNum(MapItemType type, int num)
	{
		ItemNum = Mathf.Clamp(num, 0, MapItemProperty.GetMaxCount(type));
	}

	/// <summary>
	/// Adds to the current count and clamps the sum; with a count of 95, a maximum of 99 and num of
	/// 10, the result is 99.
	/// </summary>
	public void AddItenNum(MapItemType type, int num)
	{
		SetItemNum(type, num + ItemNum);
	}
	#endregion	methods
}

[Serializable]
public class QuestStatusCacheData
{
	#region variables
	[SerializeField]
	float moveDistance_;			// 移動距離

	[SerializeField]
	float purifyPoint_;				// 浄化ポイント

	[SerializeField]
	int treasureBonus_;				// 宝獲得ボーナス

	[SerializeField]
	int ultimateBonus_;				// アルティメットボーナス

	[SerializeField]
	bool isQuestStartAnimation_;

	[SerializeField]
	bool isActionPointSuccess_;

	[SerializeField]
	List<QuestItemCacheData> shopLimitNums_ = new List<QuestItemCacheData>();	// 購入可能アイテム

	[SerializeField]
	List<QuestItemCacheData> dropItemHistory_ = new List<QuestItemCacheData>();	// ドロップアイテム履歴

	/// <summary>
	/// -1 means no guide point; it is also the default passed to GetCurrentGuideApUniqueId.
	/// </summary>
	[SerializeField]
	int guideActionPointId_ = -1;

	#endregion	variables

	#region accessor
	public float MoveDistance { get { return moveDistance_; } }

	public float PurifyPoint { get { return purifyPoint_; } }

	public int TreasureBonus { get { return treasureBonus_; } }

	public int UltimateBonus { get { return ultimateBonus_; } }

	public int GuideActionPointId { get { return guideActionPointId_; } set { guideActionPointId_ = value; } }

	public bool IsQuestStartAnimation{ get { return isQuestStartAnimation_; } set { isQuestStartAnimation_ = value; } }

	public bool IsActionPointSuccess { get { return isActionPointSuccess_; } set { isActionPointSuccess_ = value; } }

	public List<QuestItemCacheData> ShopLimitNums { get { return shopLimitNums_; } }

	public List<QuestItemCacheData> DropItemHistory { get { return dropItemHistory_; } }
	#endregion	accessor

	#region methods
	/// <summary>
	/// When MapBody is available, this refreshes the distance, copies the purify point and sets
	/// both bonuses to zero. It then rebuilds the shop limits from (type, id) keys and their
	/// counts, and appends only the drop items not yet cached. The guide point is refreshed
	/// separately, whenever MapGuideManager is valid.
	/// </summary>
	public void SetData()
	{
		if(MapBody.Available)
		{
			var game	= MapBody.Instance.GameData;

			UpdateAndSaveTodayMoveMeter();
			purifyPoint_		= game.PurifyPoint;
			treasureBonus_		= 0;
			ultimateBonus_		= 0;
			shopLimitNums_.Clear();
			foreach(var x in game.ShopLimitNums)
			{
				shopLimitNums_.Add(new QuestItemCacheData{
					Type		= x.Key.First,
					Id			= x.Key.Second,
					Num			= x.Value,
				});
			}
			// Skips as many game entries as are already cached; for example, 3 cached and 5 in the
			// game adds the last 2. This relies on the game's history keeping its earlier entries
			// in the same order.
			foreach(var x in game.DropItemHistory.Skip(dropItemHistory_.Count))
			{
				dropItemHistory_.Add(
					QuestItemCacheData.Create(x)
				);
			}
		}

		if(MapGuideManager.IsValid)
		{
			guideActionPointId_	= MapGuideManager.Instance.GetCurrentGuideApUniqueId(-1);
		}
	}

	/// <summary>
	/// Adds the difference between the game's MoveMeter and the last cached distance to today's
	/// total; for example, a cached 120 and a game value of 150 add 30. A zero or negative
	/// difference adds nothing and skips the LocalSaveData save. The cached distance and the
	/// give-up meter still follow the game value.
	/// </summary>
	public void UpdateAndSaveTodayMoveMeter()
	{
		if(!MapBody.IsValid)
		{
			return;
		}
		var	game = MapBody.Instance.GameData;
		if(game == null)
		{
			return ;
		}

		var deltaMoveMeter	= game.MoveMeter - moveDistance_;
		moveDistance_		= game.MoveMeter;
		LocalSaveData.Instance.moveMeterForQuestGiveup_	= game.MoveMeter;
		if(deltaMoveMeter > 0.0f)
		{
			LocalSaveData.Instance.todayMoveMeter_ += deltaMoveMeter;
			LocalSaveData.Instance.Save();

		}
	}

	#endregion	methods
}
