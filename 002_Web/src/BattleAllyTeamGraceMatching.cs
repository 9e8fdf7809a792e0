/*
 * Adds up the effect values of every active grace matching entry whose effect raises the combo
 * coefficient, once at construction, and exposes the total as a multiplier.
 */
using System.Linq;

public class BattleAllyTeamGraceMatching
{
	public BattleAllyTeamGraceMatching()
	{
		foreach( var matching in from x in GraceMatchingBundle.DataList.WhereOrEmpty( x => x.IsMatching )
								  let effect = x.MasterData.effectiveEnum_
								  where effect == GraceEffect.RiseComboCoefficent
								  select x )
		{
			ComboUpPercent += matching.MasterData.effectiveValue_;
		}
	}

	/// 味方チーム全体の恩恵
	/// <summary>
	/// 味方全体のコンボ係数up
	/// </summary>
	int ComboUpPercent { get; set; }
	/// <summary>
	/// Each percent point adds 0.01, so a total of 15 gives 1.15, and no matching entries give 1.0.
	/// </summary>
	public float ComboUpCoef { get { return 1.0f + ComboUpPercent * 0.01f; } }
}
