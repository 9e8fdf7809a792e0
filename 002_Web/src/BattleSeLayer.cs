/// <summary>
/// Eight layers that separate battle sound effects by their source.
/// </summary>
public enum BattleSeLayer
{
	EnemyAction,
	Banner,
	CommandInput,
	Bullet,
	Hit,
	HitOverlay,
	HitOthers,
	CursedEffect,
}
