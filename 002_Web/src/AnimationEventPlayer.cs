/*
 * Builds a one-off battle so the model on this object performs the command in commandMasterData_
 * against the model in enemy_. Play moves the object back to the position captured in Awake and
 * creates an avatar on the enemy team. It then wraps user_ in a test character whose motion
 * pattern supplies the command's move motions, and creates a test avatar that always targets that
 * enemy. A coroutine starts the action one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// アニメーションのイベント出力検証用.
/// </summary>
[RequireComponent(typeof(BattleAvatarModel))]
public class AnimationEventPlayer : MonoBehaviour
{
	public YaorozuMasterData user_;
	public CommandMasterData commandMasterData_;
	public BattleAvatarModel enemy_;
	private List<BattleAvatar<BattleAvatarModel>> targetAvatars_;

	private BattleAvatarModel model_;
	private Vector3 initPosition_;
	private BattleAvatar<BattleAvatarModel> player_;

	/// <summary>
	/// Loads the motion pattern once, from the master's motionPetternId_, and carries the built
	/// command so that PlayImpl can read it back by casting the avatar's character data.
	/// </summary>
	private class TestYaorozuData : YaorozuData
	{
		public MotionPatternData MotionPattern { get; private set; }
		public BattleCommandData command_;

		public TestYaorozuData(YaorozuMasterData masterData)
			: base(masterData, null)
		{
			MotionPattern = MotionPatternData.Load(masterData_.motionPetternId_);
		}
	}

	/// <summary>
	/// Ignores the command and the target history and returns the list it was given. It accepts
	/// every command and stays targetable, and writes to IsTargetable are dropped.
	/// </summary>
	private class TestAvatar : BattleAvatar<BattleAvatarModel>
	{
		private List<BattleAvatar<BattleAvatarModel>> target_;

		public TestAvatar(BattleRuler<BattleAvatarModel> ruler, BattleCharacterData data, BattleAvatarModel model, List<BattleAvatar<BattleAvatarModel>> target )
			: base(ruler, data, model)
		{
			target_ = target;
		}

		public override List<BattleAvatar<BattleAvatarModel>> GetTargetFrom(CommandData command, List<BattleAvatar<BattleAvatarModel>> historyTargetList)
		{
			return target_;
		}

		public override bool IsCommandActable(CommandData command) { return true; }

		public override bool IsTargetable { get { return true; } set { } }

	}


	private void Awake()
	{
		initPosition_ = this.transform.position;
		model_ = GetComponent<BattleAvatarModel>();
		model_.SetInitPosition(initPosition_);
	}

	public void Play()
	{
		this.transform.position = initPosition_;
		var data = BattleWaveData.GetEnemyData("1", 0, 0, Vector2.zero);
		data.Team = BattleInfo.Team.Enemy;
		var ally = new BattleAragamiAvatar<BattleAvatarModel>(TestRuler(), data, enemy_);
		targetAvatars_ = new List<BattleAvatar<BattleAvatarModel>>();
		targetAvatars_.Add(ally);

		var yaoroduData = new TestYaorozuData(user_);
		var cdata = new CommandData(commandMasterData_, new CommandCharaStatus(yaoroduData), CommandProperty.CommandType.Skill, false);
		yaoroduData.command_ = new BattleCommandData(cdata, null, yaoroduData.MotionPattern.MoveMotionList);
		var characData = new BattleYaorozuData(yaoroduData, new CharacterStatus(yaoroduData.Status), null);
		player_ = new TestAvatar(TestRuler(), characData, model_, targetAvatars_);

		StartCoroutine(PlayImpl());
	}

	private IEnumerator PlayImpl()
	{
		// The action starts on the frame after Play, not inside the Play call.
		yield return null;
		player_.IsActable = true;

		var th1 = player_.Data.CharaData as TestYaorozuData;
		player_.Action(th1.command_ );


	}


	void Execute(List<BattleAvatar<BattleAvatarModel>> target, CommandData command )
	{

	}

	/// <summary>
	/// A new ruler is made on each call, so Play gives the enemy and the player two separate
	/// rulers, whose event callbacks are all null.
	/// </summary>
	private BattleRuler<BattleAvatarModel> TestRuler()
	{
		return new BattleRuler<BattleAvatarModel>(new BattleEventHandler<BattleAvatarModel>()
		{
			createEnemyByWave_ = null,
			onAvatarHitRecieved_ = null,
			onFinished_ = null
		}
		);
	}


}
