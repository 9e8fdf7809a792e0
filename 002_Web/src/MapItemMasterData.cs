/*
 * Defines map item records as read-only properties over serialized private fields, and a
 * dictionary bundle keyed by id_ through KeySelector. MapItemMasterData.Load forwards to the
 * bundle. The bundle rejects an invalid id, then calls GetValueOrDefault on the loaded dictionary.
 * Validation checks the icon of every item, then applies rules by type: string-effect types need a
 * non-empty EffectStr, and Abnormal, Ability, CreateAp and QuestCreateAp items must point at
 * existing data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MapItemMasterData 
{
	[MasterDataField, SQLField]
	public int id_;

	[MasterDataField, UnityEngine.SerializeField]
	string name_;
	public string Name { get { return name_; } }

	[MasterDataField, UnityEngine.SerializeField]
	string description_;
	public string Description { get { return description_; } }

	[MasterDataField, UnityEngine.SerializeField]
	string iconName_;
	public string IconName { get { return iconName_; } }

	[MasterDataField, UnityEngine.SerializeField, SQLField]
	MapItemType type_;
	public MapItemType Type { get { return type_; } }

	[MasterDataField, UnityEngine.SerializeField, SQLField]
	int effectValue_;
	public int EffectValue { get { return effectValue_; } }

	[MasterDataField, UnityEngine.SerializeField]
	string effectStr_;
	public string EffectStr { get { return effectStr_; } }

	[MasterDataField, UnityEngine.SerializeField]
	string message_;
	public string Message { get { return message_; } }


	public static MapItemMasterData Load(int id)
	{
		return MapItemMasterDataBundle.Load(id);
	}
}

public class MapItemMasterDataBundle : MasterDataDictionaryBundle<int, MapItemMasterData>
{
	public const string fileName_ = "MapItem";

	// リソースの存在チェックの無名メソッドマッピング
	static Func<string, UnityEngine.Sprite> FIND_ITEMICON_ = ItemIconUtility.LoadItemSprite;
	static Func<string, AbnormalStateMasterData> FIND_ABNORMAL_PARAM_ = AbnormalStateMasterData.Load;
	static Func<string, AbilityMasterData> FIND_ABILITY_PARAM_ = AbilityMasterData.Load;
	static Func<int, ActionPointMasterData> FIND_CREATE_AP_FREEPARAM_ = ActionPointMasterData.LoadFreeActionPoint;
	static Func<int, ActionPointMasterData> FIND_QESTCREATE_AP_ = ActionPointDataBundle.LOAD_ANY_ACTION_POINT;

	// リソースの存在チェック
	protected override void VALID_CHECK_IMPL(int index, MapItemMasterData element)
	{
		ASSERT_CHECK(FIND_ITEMICON_, element.IconName, "Icon");
		
		// For QuestVariable and Variable, a non-empty EffectStr is the only type rule. Abnormal
		// and Ability also get the lookups below, so an empty string fails here and is still
		// passed to those lookups.
		if (element.Type == MapItemType.QuestVariable || 
		    element.Type == MapItemType.Variable      || 
			element.Type == MapItemType.Abnormal      || 
			element.Type == MapItemType.Ability)
		{
			ASSERT_CHECK_IS_TRUE(!element.EffectStr.IsNullOrEmpty(), element.EffectStr, "effect(string) is empty");
		}

		if (element.Type == MapItemType.Abnormal)
		{
			ASSERT_CHECK(FIND_ABNORMAL_PARAM_, element.EffectStr, "EffectStr(Abnormal)");
		}

		if (element.Type == MapItemType.Ability)
		{
			ASSERT_CHECK(FIND_ABILITY_PARAM_, element.EffectStr, "EffectStr(Ability)");
		}

		// CreateAp and QuestCreateAp use the integer EffectValue instead of EffectStr. They are
		// resolved by different loaders: the free action point table for CreateAp and any action
		// point for QuestCreateAp.
		if (element.Type == MapItemType.CreateAp)
		{
			ASSERT_CHECK(FIND_CREATE_AP_FREEPARAM_, element.EffectValue, "EffectValue(CreateAp)");
		}

		if (element.Type == MapItemType.QuestCreateAp)
		{
			ASSERT_CHECK(FIND_QESTCREATE_AP_, element.EffectValue, "EffectValue(QuestCreateAp)");
		}
	}

	/// <summary>
	/// Declared with new so that it replaces any same-named static member inherited from the base
	/// bundle for callers that go through MapItemMasterDataBundle.
	/// </summary>
	public new static MapItemMasterData Load(int id)
	{
		if(!UniqueMasterData.IsValidId(id))
		{
			return null;
		}

		return Load().GetValueOrDefault(id);
	}

	public new static MapItemMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapItemMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapItem);
	}

	protected override int KeySelector(MapItemMasterData master)
	{
		return master.id_;
	}
}
