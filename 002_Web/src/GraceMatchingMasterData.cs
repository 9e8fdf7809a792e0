/*
 * Holds one grace rule: which yaorozu it lists, what effect and value it grants, and the range of
 * targets it applies to. IsTargetForGrace compares a yaorozu's rarity, element, tribe, event id,
 * master id or equipment category with EffectiveTargetInt. EffectiveTargetInt parses the
 * effectiveTarget_ string through the type that castTable_ assigns to the range and caches the
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GraceMatchingMasterData
{
	//==============================================================
	// MasterData
	//--------------------------------------------------------------
	/// <summary>ID</summary>
	[MasterDataField(ID = true), SQLField]
	public int id_;

	/// <summary>名前</summary>
	[MasterDataField]
	public string name_;

	/// <summary>適用妖
	/// 配列要素が 0 のときは終端扱い。
	/// </summary>
	[MasterDataField(IsValueArray = true), SQLField]
	public int[] yaorozus_;

	/// <summary>効果時に表示する対象名 → GraceEffectRangeの種類で使い分ける予定</summary>
	[MasterDataField]
	public string effectiveName_;

	/// <summary>効果対象</summary>
	[MasterDataField, SQLField]
	public GraceEffect effectiveEnum_;

	/// <summary>効果値</summary>
	[MasterDataField, SQLField]
	public int effectiveValue_;

	/// <summary>対象範囲</summary>
	[MasterDataField, SQLField]
	public GraceEffectRange targetEnum_;

	/// <summary>効果対象(違うEnumキャスト可能)htmlの場合も有り</summary>
	[MasterDataField, SQLField]
	public string effectiveTarget_;

	/// <summary>説明文(GraceEffect パーセント ダメージ軽減10%・攻撃にの式に入れる数(連携進化含む))</summary>
	[MasterDataField]
	public string description_;




	//==============================================================
	// 動的に使用するキャッシュ系
	int cachedEffectiveTargetInt_ = -1;



	//==============================================================
	// Methods
	//==============================================================
	public int EffectiveTargetInt
	{
		get
		{
			// -1 marks not yet computed; a parsed value below zero is never kept and is parsed
			// again on each read.
			if (cachedEffectiveTargetInt_ < 0)
			{
				cachedEffectiveTargetInt_ = EffectiveTargetCast2Int();
			}

			return cachedEffectiveTargetInt_;
		}
	}

	public bool IsTargetForGrace(YaorozuData yaorozu)
	{
		switch (targetEnum_)
		{
			case GraceEffectRange.All: return true;
			case GraceEffectRange.Rarity: return EffectiveTargetInt == (int)yaorozu.Rarity;
			case GraceEffectRange.Element: return EffectiveTargetInt == (int)yaorozu.Element;
			case GraceEffectRange.Tribe: return EffectiveTargetInt == (int)yaorozu.Tribe;
			case GraceEffectRange.Event: return EffectiveTargetInt == yaorozu.masterData_.eventId_;
			case GraceEffectRange.Id: return EffectiveTargetInt == yaorozu.MasterId;
			case GraceEffectRange.Equipment:
				// True when any non-null equipment slot has the target category.
				return yaorozu.EquipmentStatus.Where(x => x != null).Any(x => EffectiveTargetInt == (int)x.Category);
		}

		// Ranges without a case here never match.
		return false;
	}

	/// <summary>
	/// Ranges missing from this table make the indexer in EffectiveTargetCast2Int throw
	/// KeyNotFoundException; All is handled before the lookup.
	/// </summary>
	static readonly Dictionary<GraceEffectRange, Type> castTable_ = new Dictionary<GraceEffectRange, Type>()
	{
		{ GraceEffectRange.Element		, typeof(Element)			}, // 属性
		{ GraceEffectRange.Equipment	, typeof(EquipmentCategory)	}, // カテゴリーEquipmentのID
		{ GraceEffectRange.Id			, typeof(int)				}, // ○○ID
		{ GraceEffectRange.Event		, typeof(int)				}, // ○○ID
		{ GraceEffectRange.Rarity		, typeof(RarityValue.Type)	}, // ★値
		{ GraceEffectRange.Tribe		, typeof(Tribe)				}, //種族
	};

	//--------------------------------------------------------------

	int EffectiveTargetCast2Int()
	{
		// All needs no target, so 0 is returned without touching castTable_.
		if (targetEnum_ == GraceEffectRange.All) return 0;

		return (int)TypeEx.Parse(castTable_[targetEnum_], effectiveTarget_);
	}

	public bool CHECK_EFFECTIVE_TARGET_CAST_TO_INT()
	{
		// Parses afresh instead of reading the cache, so validation sees the current string.
		return EffectiveTargetCast2Int() >= 0;
	}
};
