using UnityEngine;

/// <summary>
/// Ability kinds and limits shared with the SQL data.
/// </summary>
public static class AbilityProperty
{
	//SQLとも値を共有している為、数値を変更しないでください
	public enum AbilityType
	{
		Battle,
		Map
	}
	/// <summary>
	/// A character has at most 3 abilities, and at most 2 of them are shown.
	/// </summary>
	public const int YaorozuAbilityMaxCount = 3;
	public const int VisibleYaorozuAbilityMaxCount = 2;
	//SQLとも値を共有している為、数値を変更しないでください
	public enum BattleAbilityType
	{
		/// <summary>
		/// None is 0. Other values follow in declaration order, so new values go at the end.
		/// </summary>
		None = 0,
		KillerElement,		//属性キラー
		KillerTribe,		//種族キラー
		KillerWeak,			//ネームドキラー
		AntiBrumous,		//対アリアドネー術式
		AntiReplacement,	//対取り替え術式
		AntiCursedFlame,	//対ミクラーシュの呪いの炎
		RegistElement,		//属性軽減
		RegistDamageType,	//斬撃軽減
		RegistAbnormal,		//状態異常軽減
		Avoid,				//（物理）回避
		AbnormalStart,		//行動不能確率アップ
		AbnormalSteady,		//行動不能レジスト
		AutoHpRecover,		//HP自動回復
		AutoSpRecover,		//SP自動回復
		ChangeHealPower,	//回復効果アップ
		ChangeAbnormalOdds,	//状態異常確率増減
		EraseAbnormal,		//悪影響の解除
		ChangeStrength,		//力増減
		ChangeHp,			//HP増減
		ChangeSp,			//SP増減
		ChangeNeedSp,		//スキルSP消費変化
	}
	//SQLとも値を共有している為、数値を変更しないでください
	public enum MapAbilityType
	{
		/// <summary>
		/// None is 0. Append new values only; the SQL data relies on the numbers.
		/// </summary>
		None = 0,
		UnlockOdds,			//宝箱解錠アップ
		NoNeedTreasureKey,	//解錠の必要なし
		NoNeedPickItem,		//採掘採取しらと捕虫網の必要なし
		PickItemUp,			//採掘採取しらと捕虫網効果UP
		PickItemDown,		//採掘採取しらと捕虫網効果Down
		ChangeFee,			//移動時SP消費変化
		SelfExpUp,			//経験値変動（使用キャラ自身）
		EntireExpUp,		//経験値変動（全キャラ対象）
	}
}
