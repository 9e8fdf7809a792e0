/*
 * Static entry point that moves into the battle scene as a coroutine and then hands game data to
 * the battle instance. Load saves the playing BGM name, fades, loads the BattleBody scene with the
 * set mode, waits for Battle to become valid, then loads the scenario scene. Start calls
 * Battle.Instance directly, so it must run after Load has finished.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class BattleBodyStarter
{
	public static float FadeTime
	{
		get { return fadeTime_; }
		set { fadeTime_ = value; }
	}
	static float fadeTime_ = 0.3f;

	/// <summary>読み込み方法</summary>
	public static LoadSceneMode LoadMode
	{
		get { return loadMode_; }
		set { loadMode_ = value; }
	}
	static LoadSceneMode loadMode_;

	public static string PrevBgmName { get; private set; }

	/// <summary>
	/// 呼び出し元のBGM名を保持してバトルシーンを読み込みます。
	/// </summary>
	public static IEnumerator Load( FadeManager.FadeType fadeType )
	{
		if( AudioManager.IsValid )
		{
			// Kept in PrevBgmName so the caller's music can be looked up after the battle; it
			// stays unset when no audio manager is valid.
			PrevBgmName = AudioManager.Instance.PlayingBgmName;
			AudioManager.PlaySe( Se.SBattleencounter );
			AudioManager.StopBgm();
		}

		yield return FadeManager.StartFade( fadeType, FadeTime );

		yield return ResourceLoader.LoadSceneAsync( "BattleBody", LoadMode )
			.StartAsCoroutine();

		// Finishing the scene load alone does not make Battle valid, so this wait keeps the
		// scenario load and Start from reaching a missing instance.
		yield return new WaitUntil( () => Battle.IsValid );

		yield return MapScenarioObjects.LoadScenarioScene();
	}

	public static void Start( BattleGameData gameData, BattlePartyMemberData patyData, string cachePassword, System.Action<BattleResult> onBattleFinished )
	{
		Battle.Instance.StartGame( gameData, patyData, cachePassword, onBattleFinished );
	}
}
