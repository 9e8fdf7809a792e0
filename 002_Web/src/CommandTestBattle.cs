/*
 * Battle scene for trying one command at a time. Start hooks up the restart button and time scale
 * field, then calls Restart, which stops coroutines, drops the ruler, destroys the models and runs
 * Exec. Exec builds the test ruler with an ally-action phase that never ends, then creates the
 * allies from param_ and one wave of param_.enemy_. A cache holder that records nothing and the
 * HUD are set up too. Act runs next to the ruler: each press of the act button makes one chosen
 * member use the configured command, then refills everyone's HP.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コマンド検証用バトル.
/// </summary>
public class CommandTestBattle : Battle
{
	[SerializeField]
	private CommandTestParameter param_;
	[SerializeField]
	private Button actStartButton_;
	[SerializeField]
	private Button restartButton_;
	[SerializeField]
	private InputField timeScale_;

	private List<BattleAvatar<BattleAvatarModel>> CreateAlly(BattleRuler<BattleAvatarModel> ruler, IEnumerable<BattleCharacterData> datas)
	{
		var models = ModelManager.GetAllyAvatarModels(datas);
		var avatars = new List<BattleAvatar<BattleAvatarModel>>();
		// The index sets AlignmentOrder and picks the model at the same position, so the model
		// list must follow the order of the datas.
		foreach (var e in datas.Select((v, i) => new { v, i }))
		{
			var data = e.v;
			data.Team = BattleInfo.Team.Ally;
			data.AlignmentOrder = e.i;
			data.TagNumber = 0;
			var model = models[e.i];
			var avatar = new CommandTestYaorozu(ruler, data, model);
			avatars.Add(avatar);
		}
		return avatars;
	}

	protected override void Start()
	{
		base.Start();
		DontDestroyObjects.LoadIfNotExits();
		if (restartButton_ != null)
		{
			restartButton_.onClick.AddListener(Restart);
		}
		if (timeScale_ != null)
		{
			timeScale_.onValueChanged.AddListener(s =>
			{
				float scale;
				if (float.TryParse(s, out scale))
				{
					// Negative values are clamped to 0, and text that does not parse leaves the
					// time scale as it was.
					Time.timeScale = Mathf.Max(scale, 0f);
				}
			});
		}
		Restart();
	}

	private void Restart()
	{
		// Coroutines are stopped before the ruler is cleared, because Act and Exec read Ruler.
		StopAllCoroutines();
		Ruler = null;
		if (ModelManager != null)
		{
			ModelManager.DestoryModels();
		}
		StartCoroutine(Exec());
	}

	private IEnumerator Exec()
	{
		Ruler = new CommandTestBattleRuler(CreateEventHandler());
		Ruler.SetWaveStartPhase(new WaveStartPhase<BattleAvatarModel>(Field));
		// With this phase the ally turn waits forever, so all actions come from Act, not from the
		// normal phase flow.
		Ruler.SetPhaseContoller(BattleInfo.Phase.AllyAction, new NoAllyPhase());

		var allyDatas = param_.yaorozu_.Select<YaorozuMasterData, BattleCharacterData>(y => new BattleYaorozuData(new YaorozuData(y, null)));
		var allyAvatars = CreateAlly(Ruler, allyDatas);
		var waveInfos = new BattleWaveData[] { new BattleWaveData(param_.enemy_) };
		var cacheHolder = new CommandTestCacheHolder(allyDatas.ToList());

		Ruler.Initialize(waveInfos, new BattleMemberList<BattleAvatarModel>(allyAvatars, null), cacheHolder);
		HudManager.Initialize(allyAvatars, null);
		yield return HudManager.OnBattleStart();

		StartCoroutine(Act());
		yield return Ruler.Execute();
	}

	private IEnumerator Act()
	{
		bool next = false;
		// The button listener is added only once the ruler has reached the ally-action phase.
		yield return new WaitUntil(() => Ruler.CurrentPhase == BattleInfo.Phase.AllyAction);

		actStartButton_.onClick.AddListener(() => next = true);

		while (true)
		{
			yield return new WaitUntil(() => next);
			next = false;

			var allies = Ruler.GetIAllies(param_.ActTeam).ToList();
			// The modulo keeps any actOrder_ in range. Example: actOrder_ 5 with 4 members picks
			// index 1.
			var ally = allies[param_.actOrder_ % allies.Count];
			var command = param_.GetCommand(ally.Data);
			// When no command loads, nothing happens and the loop waits for the next press.
			if (command == null)
			{
				next = false;
				continue;
			}

			ally.Action(param_.GetCommand(ally.Data));
			yield return null;
			// One frame passes before the test of IsAnimating. The loop then waits until no avatar
			// is still animating.
			yield return new WaitWhile(() => Ruler.Members.GetAllAvatars().Any(a => a.IsAnimating));

			foreach (var avatar in Ruler.Members.GetAllAvatars())
			{
				avatar.Hp = avatar.MaxHp;
			}
		}
	}
}

/// <summary>
/// 味方行動フェーズを止めたままにする.
/// </summary>
public class NoAllyPhase : IBattlePhase<BattleAvatarModel>
{
	public override IEnumerator Execute(TurnInfo<BattleAvatarModel> turnInfo)
	{
		// The condition is always true, so this phase never completes.
		yield return new WaitWhile(() => true);
	}
}
