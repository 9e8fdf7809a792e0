namespace Web
{
	/// <summary>
	/// 獲得経験値ボーナスの効果種別.
	/// </summary>
	public enum ExpBonusType
	{
		/// <summary> 能力メダル所持によるもの. </summary>
		Ability			= 0,
		/// <summary> マルチバトル勝利者ボーナスによるもの. </summary>
		MultiVictory	= 1,
		/// <summary> 除霊によるもの. </summary>
		PurifyPoint		= 2
	}
}
