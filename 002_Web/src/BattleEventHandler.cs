/*
 * Bundles the callbacks a battle raises on finish, on wave start, on a hit reaction, for creating
 * each wave's enemies, and for its start and finish sequences, all typed by the avatar model T.
 * The members that return IEnumerator give sequences for the caller to run. As a struct it is
 * copied by value, so each holder keeps its own set of delegate references.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public struct BattleEventHandler<T> where T : IBattleAvatarModel<T>
{
	public Action<BattleFinishedData> onFinished_;
	public Func<BattleWaveInfo, IEnumerator> onNextWave_;
	public Action<BattleHitInfo<T>> onAvatarHitRecieved_;
	public Func<BattleRuler<T>, BattleWaveData, List<BattleAvatar<T>>> createEnemyByWave_;
	public Func<IEnumerator> battleStartCoroutine_;
	public Func<BattleInfo.GameState, IEnumerator> battleFinishCoroutine_;

	/// <summary>
	/// Arguments are stored as given; none is checked for null here.
	/// </summary>
	public BattleEventHandler(
		// バトル終了時
		Action<BattleFinishedData> onFinish,

		// Wave開始時
		Func<BattleWaveInfo, IEnumerator> onNextWave,

		// Hit時にリアクション
		Action<BattleHitInfo<T>> onAvatarHitRecieved,

		// Waveに対応した敵を生成(NEXT_WAVEが押された時に呼ばれる)
		Func<BattleRuler<T>, BattleWaveData, List<BattleAvatar<T>>> createEnemyByWave,

		// ゲーム開始Coroutine
		Func<IEnumerator> battleStartCoroutine,

		// バトル終了時演出
		Func<BattleInfo.GameState, IEnumerator> battleFinishCoroutine
	)
	{
		this.onFinished_ = onFinish;
		this.onNextWave_ = onNextWave;
		this.onAvatarHitRecieved_ = onAvatarHitRecieved;
		this.createEnemyByWave_ = createEnemyByWave;
		battleStartCoroutine_ = battleStartCoroutine;
		battleFinishCoroutine_ = battleFinishCoroutine;
	}
}
