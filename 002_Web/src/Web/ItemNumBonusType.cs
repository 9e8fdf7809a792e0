namespace Web
{
	/// <summary>
	/// アイテムボーナスの効果種別.
	/// </summary>
	public enum ItemNumBonusType
	{
		/// <summary> イベント特典効果によるもの. </summary>
		EventSpecialEffect	= 0,
		/// <summary> ピックアイテムアップ能力メダルによるもの. </summary>
		PickItemUpMapAbility	= 1,
	}
}
