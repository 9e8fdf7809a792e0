/*
 * Drives the action tester with a two-state machine. It starts in SimulatorState, moves to
 * BattleState on a BattleStartEvent and returns on a BattleEndEvent. SimulatorState loads the
 * ActionSimulator scene behind a fade, then hands ActionSimulator a callback that turns party and
 * game data into a BattleStartEvent. BattleState loads the battle additively, starts it with that
 * event's data and posts a BattleEndEvent carrying the allies when the battle reports its result.
 * ActionTester creates and starts the machine, then ticks it every frame.
 */
using System.Collections;
using System.Collections.Generic;
using Jallavik.AutoMaton;
using Jallavik.AutoMaton.FrontEnd;
using UniRx;
using UnityEngine;

namespace ActionTesterMachine
{
	// ステートマシン: ActionTester
	public class Machine : StateMachine<Machine>
	{
		// 初期状態: ActionTester
		public override System.Type[] initial() { return Jallavik.TypeList.make<SimulatorState>(); }

		// 遷移の実体: ActionTester
		public override Edge[] translation()
		{
			// Each edge reads as source state, triggering event, target state, so these two edges
			// form a loop between simulator and battle.
			return new Edge[]
			{
				edge<SimulatorState, BattleStartEvent, BattleState>(),
				edge<BattleState, BattleEndEvent, SimulatorState>(),
			};
		}

		// ステートマシンの生成
		static public Jallavik.AutoMaton.BackEnd.StateMachine<Machine> Create()
		{
			return new Jallavik.AutoMaton.BackEnd.StateMachine<Machine>();
		}
	}

	// SimulatorState状態
	public class SimulatorState : State<Machine>
	{
		// ステート開始時の処理
		public override void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
		{
			Observable.FromCoroutine(Do)
				.Subscribe(_ =>
				{
					ActionSimulator.Instance.Execute((partyList, gameData) =>
					{
						// Execute only stores this callback. It runs later, when
						// ActionSimulator.BattleStart is called, and it is registered only after
						// Do has finished loading.
						machine.process(new BattleStartEvent(partyList, gameData));
					});
				});
		}

		// ステート終了時の処理
		public override void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
		{
		}

		IEnumerator Do()
		{
			// The scene load is started before the fade, so it proceeds while the fade-in runs.
			// The coroutine then waits on the load and on the scenario scene in order.
			var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("ActionSimulator");

			yield return FadeManager.StartFade(FadeManager.FadeType.FADE_IN, 0.5f);

			yield return async;
			yield return MapScenarioObjects.LoadScenarioScene();
		}
	}

	// BattleState開始イベント
	public class BattleStartEvent : IEvent
	{
		// イベントに渡すデータを設定
		public BattleStartEvent(List<BattleCharacterData> partyList, BattleGameData gameData)
		{
			PartyList = partyList;
			GameData = gameData;
		}

		public List<BattleCharacterData> PartyList { get; private set; }

		public BattleGameData GameData { get; private set; }
	}

	// BattleState状態
	public class BattleState : State<Machine>
	{
		// ステート開始時の処理
		public override void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
		{
			Observable.FromCoroutine(Do)
				.Subscribe(_ =>
				{
					// The cast relies on this state being entered only through the
					// BattleStartEvent edge. Any other event type would throw here.
					var b = (BattleStartEvent)evt;

					BattleBodyStarter.Start(b.GameData,
						new BattlePartyMemberData(b.PartyList),
						string.Empty,
						result =>
						{
							// The result's AllyDatas become the BattleEndEvent party list, which
							// triggers the move back to SimulatorState.
							machine.process(new BattleEndEvent(result.AllyDatas));
						});
				});
		}

		// ステート終了時の処理
		public override void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
		{
		}

		IEnumerator Do()
		{
			// Additive mode loads the battle scene without unloading the scenes already open.
			BattleBodyStarter.LoadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;
			yield return BattleBodyStarter.Load(FadeManager.FadeType.MAP_BATTLE_FADE_OUT);
		}
	}

	// BattleState終了イベント
	public class BattleEndEvent : IEvent
	{
		public BattleEndEvent(List<BattleYaorozuData> partyList)
		{
			PartyList = partyList;
		}

		public List<BattleYaorozuData> PartyList { get; private set; }
	}
}

/// <summary>
/// ゲーム始動
/// </summary>
public class ActionTester : MonoBehaviour
{
	#region メンバ

	/// <summary>
	/// The machine is created in Start and ticked in Update, so Update depends on Start having run
	/// first.
	/// </summary>
	Jallavik.AutoMaton.BackEnd.StateMachine<ActionTesterMachine.Machine> machine_;

	#endregion メンバ

	// Use this for initialization
	void Start()
	{
		machine_ = ActionTesterMachine.Machine.Create();
		machine_.start();
	}

	// Update is called once per frame
	void Update()
	{
		machine_.update();
	}
}
