/*
 * Holds a reward payload that is read from serialized data, with nested classes for experience,
 * item kinds, affinity and event points. Most item kinds derive from IItem, which gives them a
 * uniform type, master ID, count, acquisition reason (How) and a conversion to DropItemData.
 * ToDropItemList chains the IItem lists together through GetItemsWithReason, filters them by
 * reason in DispatchItem, and then adds event points, zenny, enemy groups and affinity bonus
 * items. The Exp helpers and GetCommonExp work backwards from got_exp to base experience and bonus
 * percentages. ReplaceOrderYaorozuList reorders yaorozus in place.
 */
namespace Web
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// JSON解析用クラス.
	/// </summary>
	[Serializable]
	public class Reward
	{
		[Serializable]
		public class Exp
		{
			[SerializeField] public ExpBonusDetail[] bonus_detail; // 獲得経験値のボーナス詳細
			[SerializeField] public int current_level; // 現在のレベル数
			[SerializeField] public int current_total_exp; // 現在の累計経験値
			[SerializeField] public int exp_to_rankup; // 次のレベルまで必要な経験値
			[SerializeField] public int got_exp; // 獲得経験値
			[SerializeField] public int yaorozu_id; // よろずID

			public ItemType Type
			{
				get { return ItemType.Yaorozu; }
			}

			public int MasterID
			{
				get { return yaorozu_id; }
			}
			public int Num
			{
				get
				{
					return 1;
				}
			}

			public int GetBaseExp()
			{
				// Each bonus adds its multiplier minus one on top of a base of 1. For example,
				// bonuses 1.5 and 1.25 give 0.5 + 0.25 + 1 = 1.75. With no bonuses the rate is 1.
				float baseExpRate = (bonus_detail.SelfOrEmpty().Sum(x => x.bonus_value - 1)) + 1;

				// got_exp is divided by a float, so the division is fractional before flooring.
				// For example, got_exp 350 at rate 1.75 gives 200.
				return Mathf.FloorToInt(got_exp / baseExpRate);
			}
			public float GetBonusRate(ExpBonusType type)
			{
				// The rate is the first entry of the requested type, minus one. For example, a
				// multiplier of 1.25 gives 0.25.
				return bonus_detail.SelfOrEmpty().FirstOrDefault(x => x.BonusType == type).N(x => x.bonus_value - 1);
			}

			public int GetBonusPercent(ExpBonusType type)
			{
				// For example, a rate of 0.25 gives 25.
				return Mathf.RoundToInt(GetBonusRate(type) * 100);
			}

		}

		/// <summary>
		/// Shared base for reward items that carry an acquisition reason, used by
		/// GetItemsWithReason and DispatchItem.
		/// </summary>
		public abstract class IItem
		{
			private How? how_;
			public abstract ItemType Type { get; }
			public abstract int MasterID { get; }
			public abstract int Num { get; }
			protected abstract string HowStr { get; }
			public virtual How How
			{
				get{
					// The reason is parsed from HowStr on first access and cached in how_. Later
					// changes to the underlying how string are not reflected.
					return how_ ?? (how_ = HowStr.Parse<Reward.How>(false)).Value;
				}
			}
			public virtual DropItemData ToDropItem()
			{
				// Yaorozu and Material override this; every other item kind uses only Type,
				// MasterID and Num.
				return new DropItemData(Type, MasterID, Num);
			}
		}
		[Serializable]
		public class ItemBonuDetail{
			[SerializeField] private string bonus_type; // 獲得個数のボーナスの種類
			[SerializeField] public int bonu_num; // 獲得個数 [個]
			private ItemNumBonusType? bonusType_;
			public ItemNumBonusType BonusType{
				// Parsed once from bonus_type and cached. The same pattern is used in
				// ExpBonusDetail and MaterialItemBonusDetail.
				get { return bonusType_ ?? (bonusType_ = bonus_type.Parse<ItemNumBonusType>(false)).Value; }
			}
		}
		[Serializable]
		public class ExpBonusDetail
		{
			[SerializeField] public string bonus_name; // 獲得経験値のボーナスの名前
			[SerializeField] public float bonus_value; // 獲得経験値のボーナス倍率
			private ExpBonusType? bonusType_;
			public ExpBonusType BonusType{
				get { return bonusType_ ?? (bonusType_ = bonus_name.Parse<ExpBonusType>(false)).Value; }
			}
		}

		/// <summary>
		/// よろず.
		/// </summary>
		[Serializable]
		public class Yaorozu : IItem
		{
			[SerializeField] public int id; // よろずマスターID
			[SerializeField] public int yaorozu_stock_num; // よろずの所持数
			[SerializeField] public int yaorozu_level; // よろずのレベル
			[SerializeField] public int yaorozu_exp; // よろずの経験値
			[SerializeField] public int equipment1; // 装備１ID
			[SerializeField] public int equipment2; // 装備２ID
			[SerializeField] public bool is_new; // 新規獲得フラグ（true=新規 / false=被り）
			[SerializeField] public string how; // 入手経緯
			[SerializeField] public ItemInfo convert_item; // 変換されたアイテム

			public override ItemType Type
			{
				get { return ItemType.Yaorozu; }
			}

			public override int MasterID
			{
				get { return id; }
			}
			public override int Num
			{
				get
				{
					return 1;
				}
			}
			protected override string HowStr{
				get { return how; }
			}
		
			public bool IsConvertItem{
				get { return IsItemConvert(convert_item); }
			}
			public override DropItemData ToDropItem()
			{
				// Also passes stock, experience and the converted item, which the base conversion
				// does not carry.
				return new DropItemData(Type, MasterID, Num, yaorozu_stock_num, yaorozu_exp, convert_item);
			}

			public static bool IsItemConvert(ItemInfo convert_item)
			{
				// A convert_item with item_id 0 or below counts as no conversion.
				return convert_item != null && convert_item.item_id > 0;
			}
		}

		/// <summary>
		/// 装備.
		/// </summary>
		[Serializable]
		public class Equipment : IItem
		{
			[SerializeField] public int id; // 管理ID
			[SerializeField] public int equipment_master_id; // マスターID
			[SerializeField] public string how; // 入手経緯

			public override ItemType Type
			{
				get { return ItemType.Equip; }
			}
			public override int MasterID
			{
				get { return equipment_master_id; }
			}
			public override int Num
			{
				get
				{
					return 1;
				}
			}
			protected override string HowStr{
				get { return how; }
			}		
		}
		/// <summary>
		/// 素材.
		/// </summary>
		[Serializable]
		public class MaterialItemBonusDetail
		{
			[SerializeField] private string bonus_type; // 獲得個数のボーナスの種類
			[SerializeField] public int bonus_num; // 獲得個数 [個]
			private ItemNumBonusType? bonusType_;
			public ItemNumBonusType BonusType {
				get { return bonusType_ ?? (bonusType_ = bonus_type.Parse<ItemNumBonusType>(false)).Value; }
				// Updates the serialized string and the cache together, so the getter and
				// serialized data stay consistent.
				set { bonus_type = value.ToString(); bonusType_ = value; }
			}
		}
		[Serializable]
		public class Material : IItem
		{
			[SerializeField] public int item_id; // 素材マスターID
			[SerializeField] public int item_num; // 素材の個数
			[SerializeField] public MaterialItemBonusDetail[] item_bonus; // 素材獲得個数のボーナス
			[SerializeField] public string how; // 入手経緯

			public override ItemType Type
			{
				get { return ItemType.Material; }
			}
			public override int MasterID
			{
				get { return item_id; }
			}
			public override int Num
			{
				get { return item_num; }
			}
			protected override string HowStr{
				get { return how; }
			}
			public override DropItemData ToDropItem()
			{
				// Passes the whole Material instead of the three base values.
				return DropItemData.Create(this);
			}
		}

		/// <summary>
		/// 大試練チケット.
		/// </summary>
		[Serializable]
		public class WarTicket : IItem
		{
			[SerializeField] public int item_id; // 大試練チケットマスターID
			[SerializeField] public int item_num; // 大試練チケットの個数
			[SerializeField] public string how; // 入手経緯

			public override ItemType Type
			{
				get { return ItemType.WarTicket; }
			}
			public override int MasterID
			{
				get { return item_id; }
			}
			public override int Num
			{
				get { return item_num; }
			}
			protected override string HowStr {
				get { return how; }
			}
		}

		/// <summary>
		/// あんせきのかけら.
		/// </summary>
		[Serializable]
		public class MapItem : IItem
		{
			[SerializeField] public int item_id; // あんせきのかけらマスターID
			[SerializeField] public int item_num; // あんせきのかけらの個数
			[SerializeField] public string how; // 入手経緯

			public override ItemType Type
			{
				get { return ItemType.MapItem; }
			}
			public override int MasterID
			{
				get { return item_id; }
			}
			public override int Num
			{
				get { return item_num; }
			}
			protected override string HowStr{
				get { return how; }
			}
		}

		/// <summary>
		/// ロッタリーカード.
		/// </summary>
		[Serializable]
		public class Lotterycard : IItem
		{
			[SerializeField] public int item_id; // ロッタリーカードマスターID
			[SerializeField] public int item_num; // ロッタリーカードの個数
			[SerializeField] public string how; // 入手経緯

			public override ItemType Type
			{
				get { return ItemType.LotteryCard; }
			}
			public override int MasterID
			{
				get { return item_id; }
			}
			public override int Num
			{
				get { return item_num; }
			}
			protected override string HowStr{
				get { return how; }
			}
		}

		[Serializable]
		public abstract class SpiritBall : IItem
		{
			/// <summary>
			/// ValueSpiritBall and FreeSpiritBall return these constants as MasterID, since spirit
			/// balls carry no ID field.
			/// </summary>
			public const int freeSpiritBallId_ = 0;
			public const int valueSpiritBallId_ = 1;
			[SerializeField] public int item_num; // 個数
			[SerializeField] public string how; // 入手経緯
			public override ItemType Type
			{
				get { return ItemType.SpiritBall; }
			}
			public override int Num
			{
				get { return item_num; }
			}
			protected override string HowStr
			{
				get { return how; }
			}
		}
		[Serializable]
		public class ValueSpiritBall : SpiritBall
		{
			public override int MasterID
			{
				get { return valueSpiritBallId_; }
			}
		}
		[Serializable]
		public class FreeSpiritBall : SpiritBall
		{
			public override int MasterID
			{
				get { return freeSpiritBallId_; }
			}
		}

		/// <summary>
		/// 好感度.
		/// </summary>
		[Serializable]
		public class Likability
		{
			[SerializeField] public int yaorozu_master_id; // よろずマスターID
			[SerializeField] public int got_likability; // 獲得好感度
			[SerializeField] public int bonus_coefficient; // 係数
			[SerializeField] public bool is_new_grace; // 新規恩顧フラグ
			[SerializeField] public ItemInfo[] bonus_item; // ボーナスアイテム

			public bool HasBonusCoefficient
			{
				// Only values above 100 count as a bonus. For example, 150 gives true, and 100
				// gives false.
				get { return bonus_coefficient > 100; }
			}
		}

		/// <summary>
		/// プレゼントキャラクター.
		/// </summary>
		[Serializable]
		public class PresentItem : IItem
		{
			[SerializeField] public int item_id; // キャラID
			[SerializeField] public int item_num; // プレゼントキャラの個数
			[SerializeField] public string how; // 入手経緯

			public override ItemType Type
			{
				get { return ItemType.PresentItem; }
			}
			public override int MasterID
			{
				get { return item_id; }
			}
			public override int Num
			{
				get { return item_num; }
			}
			protected override string HowStr{
				get { return how; }
			}
		}

		/// <summary>
		/// イベントポイント.
		/// </summary>
		[Serializable]
		public class EventPoint
		{
			[SerializeField] public int got_event_point; // 獲得したイベントポイント値
			[SerializeField] public float special_effect_coefficient; // 特効倍率
		}

		/// <summary>
		/// 助っ人キャラ.
		/// </summary>
		[Serializable]
		public class AssistChara : PresentItem
		{
			/// <summary>
			/// Uses PresentItem's fields but reports a different item type, so the two can be told
			/// apart in drop items.
			/// </summary>
			public override ItemType Type
			{
				get { return ItemType.AssistCharacter; }
			}
		}

		/// <summary>
		/// 入手経緯.
		/// </summary>
		public enum How
		{
			Challenge,	// チャレンジ
			BonusDischarge,	// ボーナスガチャ
			RandomBonusDischarge,	// ランダムボーナスガチャ
			CommonDischarge,	// 通常ガチャ
			LoginBonus,	// ログインボーナス
			Present,	// プレゼントBOX
			Purchase,	// 商品購入
			InQuest,	// クエスト内で
			EnemyDropReward,	// 敵撃破報酬
			ClearReward,	// クリア報酬
		}	

		/// <summary>
		/// The lists start out empty at construction, so the concatenation and loops below have
		/// collections to iterate when nothing is assigned.
		/// </summary>
		[SerializeField] public List<Exp> exp = new List<Exp>();
		[SerializeField] public List<Yaorozu> yaorozus = new List<Yaorozu>();
		[SerializeField] public List<Equipment> equipments = new List<Equipment>();
		[SerializeField] public List<Material> materials = new List<Material>();
		[SerializeField] public List<WarTicket> war_tickets = new List<WarTicket>();
		[SerializeField] public List<MapItem> map_items = new List<MapItem>();
		[SerializeField] public List<Lotterycard> lottery_cards = new List<Lotterycard>();
		[SerializeField] public List<FreeSpiritBall> free_spirit_balls = new List<FreeSpiritBall>();
		[SerializeField] public List<ValueSpiritBall> value_spirit_balls = new List<ValueSpiritBall>();
		/// <summary>
		/// Uses the MapItem class, so quest items report ItemType.MapItem.
		/// </summary>
		[SerializeField] public List<MapItem> quest_items = new List<MapItem>();
		[SerializeField] public List<Likability> likabilities = new List<Likability>();
		[SerializeField] public List<PresentItem> present_items = new List<PresentItem>();
		[SerializeField] public List<int> enemy_group_ids = new List<int>();
		[SerializeField] public int got_zenny;
		[SerializeField] public EventPoint event_point = new EventPoint();
		[SerializeField] public int player_rank; // プレイヤーのランク
		[SerializeField] public List<AssistChara> assist_characters = new List<AssistChara>();

		/// <summary>
		/// Builds the drop list in this order: IItem entries, event points, zenny, enemy groups,
		/// then affinity bonus items. The how filter applies only to the IItem entries; everything
		/// after is added regardless of reason.
		/// </summary>
		public List<DropItemData> ToDropItemList(How? how, bool isIncludeZenny)
		{
			var dropItemList = new List<DropItemData>();
			DispatchItem(how, GetItemsWithReason(), ref dropItemList);
			// Event points are added only when event_point exists and got_event_point is positive.
			if (event_point != null && event_point.got_event_point > 0) {
				dropItemList.Add(new DropItemData(ItemType.EventPoint, 0, event_point.got_event_point));
			}
			// Zenny is added when isIncludeZenny is set and the value is nonzero, including
			// negative values.
			if (isIncludeZenny && got_zenny != 0) {
				dropItemList.Add(new DropItemData(ItemType.Zenny, 0, got_zenny));
			}
			foreach (var id in enemy_group_ids) {
				// Enemy groups are added with a count of 0, carrying only the group ID.
				dropItemList.Add(new DropItemData(ItemType.EnemyGroup, id, 0));
			}
			
			// Walks each affinity's bonus_item array and adds those items as drop items.
			foreach (var item in likabilities.SelfOrEmpty().Select(x => x.bonus_item))
			{
				foreach (var partsItem in item.SelfOrEmpty ())
				{
					dropItemList.Add (new DropItemData (partsItem.ItemType, partsItem.item_id, partsItem.item_num));
				}
			}
			return dropItemList;
		}

		public IEnumerable<IItem> GetItemsWithReason()
		{
			// The chain is lazy, so the lists are read when the result is enumerated, not when
			// this is called. Exp and Likability are not IItem and are left out.
			return yaorozus.Cast<IItem>()
				.Concat(equipments)
				.Concat(materials)
				.Concat(war_tickets)
				.Concat(map_items)
				.Concat(lottery_cards)
				.Concat(free_spirit_balls)
				.Concat(value_spirit_balls)
				.Concat(quest_items)
				.Concat(present_items)
				.Concat(assist_characters)
				;
		}

		public List<DropItemData> ToDropItemList(bool isIncludeZenny = true)
		{
			// Passing null means no reason filter, so every IItem entry is kept.
			return ToDropItemList(null, isIncludeZenny);
		}

		private void DispatchItem(How? how, IEnumerable<IItem> items, ref List<DropItemData> dropItemList)
		{
			foreach (var item in items)
			{
				var d = item.ToDropItem();
				// Items whose converted data has a null ItemData are skipped before the reason
				// check.
				if(d.ItemData == null){
					continue;
				}
				// The short-circuit means item.How is parsed only when a filter is given.
				if (!how.HasValue || how.Value == item.How)
				{
					dropItemList.Add(d);
				}
			}
		}

		public void GetCommonExp(out int baseExp, out int expWithBonus, out int expBonusPercent, ExpBonusType bonusType)
		{
			// Picks the first entry with no Ability bonus, whose got_exp already includes the
			// other bonuses, and reports that value as-is.
			var commonExp = exp.FirstOrDefault(e => e.GetBonusRate(ExpBonusType.Ability) < 0.0001f);
			if (commonExp != null) {
				baseExp = commonExp.GetBaseExp();
				expBonusPercent = commonExp.GetBonusPercent(bonusType);
				expWithBonus = commonExp.got_exp;
				return;
			}

			// 特になしを取る、いても１個だろう
			commonExp = exp.FirstOrDefault();
			if (commonExp != null) {
				baseExp = commonExp.GetBaseExp();
				expBonusPercent = commonExp.GetBonusPercent(bonusType);
				// Rebuilds the total from base and percent. For example, base 200 with 25 percent
				// gives about 200 × 1.25 = 250 after flooring.
				expWithBonus = Mathf.FloorToInt(baseExp * (1 + expBonusPercent * 0.01f));
				return;
			}

			// When exp is empty, all three outputs are zero.
			baseExp = expWithBonus = expBonusPercent = 0;
		}

		public Dictionary<YaorozuData, Exp> GetTotalExp(IEnumerable<YaorozuData> yaorozuWithoutFriend)
		{
			// Maps each yaorozu to the first Exp with a matching yaorozu_id, or to null if none
			// matches. ToDictionary throws if the input repeats a key.
			return yaorozuWithoutFriend.ToDictionary(y => y,
				y => exp.FirstOrDefault(e => e.yaorozu_id == y.MasterId));
		}

		/// <summary>
		/// Reorders yaorozus so newly gained entries come first, then the rest, then converted
		/// entries. Where keeps the original order within each group.
		/// </summary>
		public void ReplaceOrderYaorozuList()
		{
			// A copy is needed because yaorozus is cleared before it is refilled from these
			// groups.
			var list = new List<Yaorozu>(yaorozus);

			var newGetYaorozus = list.Where(item => item.is_new).ToList();

			var convertYaorozus = list.Where(item => item.IsConvertItem).ToList();

			list.RemoveAll(item => item.is_new || item.IsConvertItem);

			yaorozus.Clear();
			yaorozus.AddRange(newGetYaorozus);
			yaorozus.AddRange(list);
			yaorozus.AddRange(convertYaorozus);
		}
	}
}
