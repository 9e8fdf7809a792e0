/// <summary>
/// Effects granted by a grace, in battle and on the map.
/// </summary>
public enum GraceEffect
{
	IncreaseDamage,           // 与ダメージ増加
	DecreaseDamage,           // 被ダメージ減少
	RiseSpecialGauge,         // 特殊ゲージ上昇量増加
	RiseComboCoefficent,      // コンボ利得上昇
	ExpandMapScaling,         // マップ画面での見た目拡大
	RecoverHPAfterBattle,     // 戦闘終了時HP回復
	RecoverSPAfterBattle,     // 戦闘終了時SP回復
}
