
/*
 * Opens each wave. The first call runs the battle-start event. Later calls run the next-wave
 * event, swap the BGM and background, and fade in on boss waves. Enemies then play their entry
 * animations one at a time at a fixed interval. After all finish, an ally voice plays on a
 * non-boss first wave, a boss voice plays on boss waves, and IsEndWaveStartPhase is set.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;

/// <summary>
/// ウェーブのスタートフェイズ
/// </summary>
public class WaveStartPhase<T> : IBattlePhase<T> where T : IBattleAvatarModel<T>
{
	private BattleArea area_;
	/// <summary>
	/// Stays true until the first Execute completes, which sends every later call down the
	/// next-wave path.
	/// </summary>
	private bool isGameStart_ = true;

	public WaveStartPhase(BattleArea area) : base()
	{
		this.area_ = area;
	}

	/// <summary>
	/// ウェーブ実行
	/// </summary>
	public IEnumerator Execute(TurnInfo<T> turnInfo, BattleEventHandler<T> eventHandler, BattleWaveInfo waveInfo)
	{
		yield return null;

		var ruler = turnInfo.Ruler;
		var enemies = ruler.GetAragamiAvatars();

		if (isGameStart_)
		{
			yield return eventHandler.battleStartCoroutine_();
		}
		else
		{
			var master = waveInfo.waveData_.MasterData;

			// ウェーブ開始イベント
			yield return eventHandler.onNextWave_(waveInfo);

			// バトルエリアの更新
			if (area_ != null)
			{
				area_.ReplaceBgm(master.bgmFileName_, waveInfo.waveData_.HasBoss);
				area_.ReplaceBackground(master.bgFileName_, waveInfo.waveData_.HasBoss);
			}

			// BOSS戦開始時のフェードイン
			if (waveInfo.waveData_.HasBoss)
			{
				yield return FadeManager.StartFade(FadeManager.FadeType.MAP_BATTLE_FADE_IN, 0);
			}
		}

		// Enemyのスポーン
		foreach (var enemy in enemies)
		{
			AudioManager.PlaySe(Se.SEnemyappearance, 0);
			enemy.Model.PlayEntryAnimation();

			yield return new WaitForSeconds(BattleParameter.Param.EntryIntervalTime);
		}

		while (enemies.Count(a => a.IsAnimating) != 0)
		{
			yield return null;
		}

		// ランダムに選択したキャラのボイスを鳴らす
		if (isGameStart_ && !waveInfo.waveData_.HasBoss)
		{
			// Picks a random ally from the first listing and falls back to the second listing when
			// that gives null.
			var ally = ruler.Members.GetIAllies(BattleInfo.Team.Ally).RandomOrDefault() ?? ruler.Members.GetAllies(BattleInfo.Team.Ally).Random();
			AudioManager.PlayVoice(ally.Data.MasterData.id_, Voice.BattleStart, ally.Data.VoiceLayer);
		}

		// エンカウント時のEnemyのボス発生ボイス
		if (waveInfo.waveData_.HasBoss)
		{
			AudioManager.PlayVoice(waveInfo.waveData_.BossCharaId, Voice.BattleAdvent, 5);
		}

		isGameStart_ = false;

		// ウェーブ開始のフェイズが終わったこと
		turnInfo.IsEndWaveStartPhase = true;
	}
}
