/*
 * Defines the effects of map items. MapItemUseBase.Execute applies a subclass's effect to the
 * given characters and then removes the item from game data; the single-character overload wraps
 * that call. MapItemUseForCharacter adds the validity checks and warning texts used by the
 * dialogs. The HP and SP heals add the item's effect value and are valid for a character below
 * max. The combined heal fills both values to max and is valid if any member is below max.
 * MapItemUseCreateAp spawns free action points around the player's last map location.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;


public abstract class MapItemUseBase
{
	protected abstract void ExecuteImpl(MapItemData item, IEnumerable<QuestCharacterData> chara);
	public bool Execute(QuestGameData game, MapItemData item, IEnumerable<QuestCharacterData> party)
	{
		// A null item returns false with no effect and nothing removed; otherwise the result is
		// true, and callers treat that as the signal to redraw and follow up.
		if (item == null)
		{
			return false;
		}
		ExecuteImpl(item, party);
		// The item is removed from game data after its effect has been applied.
		game.N(g => g.SubMapItem(item.Id));
		return true;
	}

	public bool Execute(QuestGameData game, MapItemData item, QuestCharacterData chara)
	{
		// A single character is wrapped into a one-element sequence for the main overload.
		return Execute(game, item, IEnumerableEx.AsEnumerable(chara));
	}

	public virtual GameObject EffectPrefab => null;

	protected string UnUsableText => MixedTextMasterData.GetValue("MapItemUnUse");
}


public class MapItemUseCreateAp : MapItemUseBase
{
	protected override void ExecuteImpl(MapItemData item, IEnumerable<QuestCharacterData> chara)
	{
		// EffectValue selects the free action point master; when none is found nothing spawns, yet
		// Execute still removes the item and returns true.
		var masterData = ActionPointMasterData.LoadFreeActionPoint(item.MasterData.EffectValue);
		if (masterData != null)
		{
			var position = MapField.GetLastLocation();
			// The last location is passed as both positions, together with a zero vector and the
			// count and distance range from master data.
			var option = new MapDynamicCandidateSearchOption(
										masterData.Id,
										position,
										position,
										Vector2.zero,
										masterData.Num,
										masterData.MinAppearDistance,
										masterData.MaxAppearDistance);
			SingletonBehaviour<ActionPointManager>.Instance.DynamicActionPointSpawn(option);
		}
	}
}

public abstract class MapItemUseForCharacter : MapItemUseBase
{
	/// <summary>
	/// 個人へのアイテム効果の場合はこちらを呼び出し
	/// </summary>
	public abstract bool IsValidPersonal(QuestCharacterData chara);
	/// <summary>
	/// By default an item is personal, so IsValidEntire returns false and the warning is the
	/// "MapItemUse" prompt.
	/// </summary>
	public virtual bool EntireEffect => false;

	/// <summary>
	/// 全体への効果であれば有効判定はこちらを呼び出し
	/// </summary>
	public virtual bool IsValidEntire(IEnumerable<QuestCharacterData> chara) => EntireEffect;
	public virtual string GetWarningText(IEnumerable<QuestCharacterData> chara)
	{
		return EntireEffect ? string.Empty
							: MixedTextMasterData.GetValue("MapItemUse");
	}
}

public class MapItemUseHealHp : MapItemUseForCharacter
{
	readonly starling.CachedGameObject
		effectPrefab_ = new starling.CachedGameObject("UiEffect/UiHealHpA", ResourceLoader.DataFolder.Effect);
	public override bool IsValidPersonal(QuestCharacterData chara)
	{
		// Strictly below max: a character at 100 of 100 HP is not a valid target.
		return chara.Hp < chara.MaxHp;
	}

	protected override void ExecuteImpl(MapItemData item, IEnumerable<QuestCharacterData> charas)
	{
		foreach (var chara in charas.SelfOrEmpty())
		{
			// The effect value is added as is: Hp 30 with EffectValue 50 assigns 80.
			chara.Hp += item.MasterData.EffectValue;
		}
	}

	public override string GetWarningText(IEnumerable<QuestCharacterData> chara)
	{
		// If no character is below max HP, the unusable text replaces the usual prompt.
		return chara.Any(m => IsValidPersonal(m)) ? base.GetWarningText(chara) : UnUsableText;
	}


	public override GameObject EffectPrefab => effectPrefab_.I;
}

public class MapItemUseHealSp : MapItemUseForCharacter
{
	readonly starling.CachedGameObject
		effectPrefab_ = new starling.CachedGameObject("UiEffect/UiHealSpA", ResourceLoader.DataFolder.Effect);

	public override GameObject EffectPrefab => effectPrefab_.I;

	public override bool IsValidPersonal(QuestCharacterData chara)
	{
		return chara.Sp < chara.MaxSp;
	}

	protected override void ExecuteImpl(MapItemData item, IEnumerable<QuestCharacterData> party)
	{
		foreach (var chara in party.SelfOrEmpty())
		{
			chara.Sp += item.MasterData.EffectValue;
		}
	}

	public override string GetWarningText(IEnumerable<QuestCharacterData> chara)
	{
		return chara.Any(m => IsValidPersonal(m)) ? base.GetWarningText(chara) : UnUsableText;
	}
}

public class MapItemUseHealHpSp : MapItemUseForCharacter
{
	readonly starling.CachedGameObject
		effectPrefab_ = new starling.CachedGameObject("UiEffect/UiHealHpSpA", ResourceLoader.DataFolder.Effect);

	public override bool IsValidPersonal(QuestCharacterData chara)
	{
		// Valid if either value is below its max, so a character with full HP but 10 of 20 SP
		// qualifies.
		return chara.Hp < chara.MaxHp || chara.Sp < chara.MaxSp;
	}

	public override bool EntireEffect => true;

	public override bool IsValidEntire(IEnumerable<QuestCharacterData> chara)
	{
		//一人でも回復する団が居れば有効
		return chara.Any(c => IsValidPersonal(c));
	}

	public override string GetWarningText(IEnumerable<QuestCharacterData> chara)
	{
		// The prompt is empty for this entire effect, and the unusable text appears when no one
		// would be healed.
		return IsValidEntire(chara) ? base.GetWarningText(chara) : UnUsableText;
	}

	protected override void ExecuteImpl(MapItemData item, IEnumerable<QuestCharacterData> party)
	{
		foreach (var chara in party.SelfOrEmpty())
		{
			// Both values are set to max, so EffectValue is not used here.
			chara.Hp = chara.MaxHp;
			chara.Sp = chara.MaxSp;
		}
	}

	public override GameObject EffectPrefab => effectPrefab_.I;
}
