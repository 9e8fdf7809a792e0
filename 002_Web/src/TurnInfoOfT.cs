/// <summary>
/// Carries the turn state that phases share: a turn number starting at 1, the current phase and
/// game state, the wave number read live from the ruler, and combo counters.
/// </summary>
public class TurnInfo<T> : TurnInfo where T : IBattleAvatarModel<T>
{
	public TurnInfo(BattleRuler<T> ruler) : base()
	{
		CurrentPhase = BattleInfo.Phase.TurnStart;
		CurrentState = BattleInfo.GameState.Start;
		IsEndWaveStartPhase = false;

		this.Ruler = ruler;
		this.TurnNo = firstTurnNo_;
	}

	public int TurnNo { get; set; }
	public BattleRuler<T> Ruler { get; private set; }

	public BattleInfo.Phase CurrentPhase { get; set; }
	public BattleInfo.GameState CurrentState { get; set; }

	public int CurrentWaveNo
	{
		get { return Ruler.CurrentWaveNo; }
	}

	public int ComboCount { get; private set; }
	public int ThisTurnComboCount { get; private set; }

	public bool IsEndWaveStartPhase { get; set; }

	// コンボ数を加算
	public void AddCombo(int combo)
	{
		ComboCount += combo;
		// Mirrors the running total after each add; NextTurn zeroes this value, while ResetCombo
		// zeroes only the total.
		ThisTurnComboCount = ComboCount;
	}

	// コンボ数リセット
	public void ResetCombo()
	{
		ComboCount = 0;
	}
	
	public void NextTurn()
	{
		TurnNo++;
		ThisTurnComboCount = 0;
	}
}
