/*
 * Debug page that lists, for each ally in the current battle, its grace-matching rates that are
 * above zero, followed by the team-wide combo coefficient. The table is built on the first
 * OnEnable in which the battle check passes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DebugGraceMatchView : DebugPage 
{
    private DebugScrollView table_;

    public DebugGraceMatchView()
    {

    }

    public override string Name
    {
        get
        {
            return "ご利益";
        }
    }

    private void Init()
    {
        // Returning here leaves table_ null, so the next OnEnable calls Init again.
        if (!Battle.GetRuler().N(r => r.Available)) return;
        table_ = DebugScrollView.Create(transform);
        foreach (var ally in Battle.GetRuler().Members.GetIAllies(BattleInfo.Team.Ally))
        {
            {
                table_.ADD_LABEL("----------------{0}----------------".Formats(ally.Data.NickName));
            }
            {
                var data = ally.Data.GraceMatching;
                AddLabelIfNotZero(table_, "ダメージアップ {0:P}", data.DamageUpRate);
                AddLabelIfNotZero(table_, "ダメージダウン {0:P}", data.DamageDownRate);
                AddLabelIfNotZero(table_, "奥義ゲージ上昇率 {0:P}", data.SpecialGaugeSpeedRate);
                AddLabelIfNotZero(table_, "Hpリジェネ {0:P}", data.HpRegeneRate);
                AddLabelIfNotZero(table_, "Spリジェネ {0:P}", data.SpRegene);
            }
        }
        table_.ADD_LABEL("----------------{0}----------------".Formats("チームご利益"));
        {
            var data = Battle.GetRuler().Members.TeamEntireGrace;
            if (data.ComboUpCoef > 0f)
            {
                AddLabelIfNotZero(table_, "コンボ係数 {0:P}", data.ComboUpCoef);
            }
        }
    }

    /// <summary>
    /// Zero and negative rates add no row. {0:P} multiplies by 100, so a rate of 0.15 appears as
    /// about 15 %.
    /// </summary>
    private void AddLabelIfNotZero(DebugScrollView table, string format, float rate)
    {
        if (rate > 0f)
        {
            table.ADD_LABEL(format.Formats(rate));
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // table_ also serves as the built flag, so re-enabling the page does not add the rows
        // twice.
        if (table_ == null)
        {
            Init();
        }
    }
}
