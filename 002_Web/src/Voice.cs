/// <summary>
/// Voice cue identifiers: VoiceNone at zero, then battle, map and speech cues.
/// </summary>
public enum Voice
{
	VoiceNone = 0,
	BattleStart = 1,
	BattleAttack = 2,
	BattleSkill = 3,
	BattleSpecial = 4,
	BattleDeath = 5,
	BattleVictory = 6,
	BattleKamui = 7,
	BattleAdvent = 8,
	MapStart = 9,
	CharaSpeech = 10,
}
