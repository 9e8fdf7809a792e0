/*
 * Keeps the map's save data as either a single-player cache (MapLocalCacheData) or a multiplayer
 * cache (MapMultiLocalCacheData), each loaded from local JSON with a password by a coroutine.
 * GetValidCache picks the single-player cache whenever it exists and otherwise the multiplayer
 * one, and most getters and setters go through it. Setters change the cache through
 * Apply2CacheAndSave, which asks the cache to save. LocalSave only raises a flag. SaveCheck,
 * called every MapScene loop, turns that flag into a map-data snapshot and then lets the cache
 * write whatever saves were requested. Action key codes are random values stored in the cache and
 * compared against LastRequestActionKeyCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//マップのキャッシュデータを管理するクラス
public class MapCacheHolder
{
	public MapCacheHolder()
	{
		// int.MaxValue is the "no request" value; GetActionKeyCode resets to it too.
		LastRequestActionKeyCode = int.MaxValue;
	}

	public MapLocalCacheData CacheData { get; private set; }
	public MapMultiLocalCacheData MultiCacheData { get; private set; }
	/// <summary>
	/// These getters read from whichever cache GetValidCache returns, so they follow the
	/// single-player cache when it exists.
	/// </summary>
	public ApMapActionCacheData ActionCache { get { return GetValidCache().N(c => c.Action.ApAction); } }
	public MapActionCacheData Action { get { return GetValidCache().N(c => c.Action); } }
	public List<int> MissionIdsOnActionQueue { get { return GetValidCache().N(g => g.MissionIdsOnLuaQueue); } }
	public QuestStatusCacheData QuestStatus { get { return GetValidCache().N(c => c.QuestStatus); } }
	public List<QuestItemCacheData> DropItemHistory { get { return QuestStatus != null ? QuestStatus.DropItemHistory : null; } }
	/// <summary>
	/// Set from the loaded CacheData.IsRestore, or to true after any successful multiplayer load.
	/// </summary>
	public bool IsRestoreAll { get; set; }
	public bool IsQuestStartAnimation { get { return IsValidCacheData ? QuestStatus.IsQuestStartAnimation : false; } }
	/// <summary>
	/// True only while restoring and the active cache reports an action under playing.
	/// </summary>
	public bool IsPlayingAction { get { return IsRestoreAll && GetValidCache().N(c => c.Action.UnderPlaying()); } }
	public bool IsActionPointSetUpSuccess { get { return CacheData != null ? QuestStatus.IsActionPointSuccess : false; } }
	public int GuideActionPointId { get { return QuestStatus != null ? QuestStatus.GuideActionPointId : -1; } }
	public int LastRequestActionKeyCode { get; set; }
	public bool IsMatchActionKeyCode { get { return Action.IsMatchActionKeyCode(LastRequestActionKeyCode); } }
	/// <summary>
	/// Whether CacheData is non-null decides single-player versus multiplayer paths throughout the
	/// class.
	/// </summary>
	bool IsValidCacheData { get { return !(CacheData == null); } }
	bool IsValidMultiCacheData { get { return !(MultiCacheData == null); } }
	public string ResetBgmName { private get; set; }
	/// <summary>
	/// Raised by LocalSave and consumed and cleared by SaveCheck.
	/// </summary>
	bool LocalSaveRequest { get; set; }
	public string SavePassword { get; private set; }

	/// <summary>
	/// Coroutine: the caller must run it to completion before reading CacheData. A failed load or
	/// useCache false leaves a new empty cache, so CacheData is non-null afterwards. The password
	/// is stored on both the cache and the holder.
	/// </summary>
	public System.Collections.IEnumerator Initialize(bool useCache, string password)
	{
		if(useCache)
		{
			using(var loadSync = SaveLoadUtility.LoadByLocal<MapLocalCacheData>(null, SaveLoadFormat.Json, password)) {

				yield return loadSync;

				if(loadSync.IsSucceed)
				{
					CacheData = loadSync.Result;
					// Bind runs only on data restored from disk, not on a fresh cache.
					CacheData.Bind();

					IsRestoreAll = CacheData.IsRestore;
				}
				else
				{
					//値の復元に失敗
					CacheData = new MapLocalCacheData();
				}
			}
		}
		else
		{
			CacheData = new MapLocalCacheData();
		}

		CacheData.SavePassword = password;
		SavePassword = password;
	}

	/// <summary>
	/// Multiplayer counterpart of Initialize; a successful load sets IsRestoreAll to true without
	/// checking any restore flag, and there is no Bind step.
	/// </summary>
	public System.Collections.IEnumerator InitializeForMulti(bool IsUseCache, string password)
	{
		if(IsUseCache)
		{
			using(var loadSync = SaveLoadUtility.LoadByLocal<MapMultiLocalCacheData>(null, SaveLoadFormat.Json, password)) {
				
				yield return loadSync;

				if(loadSync.IsSucceed)
				{
					MultiCacheData = loadSync.Result;
					IsRestoreAll = true;
				}
				else
				{
					MultiCacheData = new MapMultiLocalCacheData();
				}
			}
		}
		else
		{
			MultiCacheData = new MapMultiLocalCacheData();
		}

		MultiCacheData.SavePassword = password;
		SavePassword = password;
	}

	/// <summary>
	/// Static and independent of any holder state. result is cleared first, so it reads null until
	/// the load finishes, and is then set to the load's Result without checking IsSucceed.
	/// </summary>
	public static System.Collections.IEnumerator GetMultiCacheDataForTitle(string password, Ref<MapMultiLocalCacheData> result)
	{
		result.Set(null);
		using(var loadSync = SaveLoadUtility.LoadByLocal<MapMultiLocalCacheData>(null, SaveLoadFormat.Json, password)) {

			yield return loadSync;

			result.Set(loadSync.Result);
		}
	}

	///<summary>マップポータルパーティの設定と保存</summary>
	public void SetMapPartyData(List<QuestCharacterData> partyList)
	{
		// When neither cache exists, Apply2CacheAndSave skips the change and returns false.
		Apply2CacheAndSave( c => {
			c.SetMapPartyData(partyList);
		});
	}

	public void SetMapRegionSetup(Location baseLocation)
	{
		Apply2CacheAndSave(c => {
			c.SetMapRegion(baseLocation);
		});
	}

	///<summary>再生中のアクションを設定</summary>
	public void SetPlayingAction(ApMapActionCacheData action)
	{
		// Only raises the flag; the snapshot is taken at the next SaveCheck.
		LocalSave(); // quest_idがnullになる場合があるのでローカルに直保存
		Apply2CacheAndSave(c => c.Action.SetPlayingAction(action));
	}

	///<summary>再生中のアクションを設定</summary>
	public void SetPlayingAction(MissionMapActionCacheData action)
	{
		Apply2CacheAndSave(c => c.Action.SetPlayingAction(action));
	}

	///<summary>Luaキューに格納しているミッション</summary>
	public void SetMissionActionQueue(IEnumerable<int> missionIdsOnActionQueue)
	{
		Apply2CacheAndSave(c => c.Action.SetMissionIdsOnLuaQueue(missionIdsOnActionQueue));
	}

	///<summary>実行したアクションの情報を保存</summary>
	public void SetActionExecuteHistory(MapActionExecuter.ExecuteInfo history)
	{
		Apply2CacheAndSave(c => c.Action.SetExecuteHistory(history));
	}

	///<summary>再生中キーを生成</summary>
	public int GetActionKeyCode()
	{
		// After this reset, IsMatchActionKeyCode compares against int.MaxValue until the caller
		// stores the returned code in LastRequestActionKeyCode.
		LastRequestActionKeyCode = int.MaxValue;

		var code = 0;
		// Redraws until the code differs from the stored ActionKeyCode, so consecutive calls with
		// a cache never return the same key; without CacheData the first draw is accepted.
		do {
			code = RandomUtility.Range(0, int.MaxValue);
		} while(IsValidCacheData && code == CacheData.Action.ApAction.ActionKeyCode );

		if(IsValidCacheData)
		{
			CacheData.Action.ApAction.ActionKeyCode = code;
			CacheData.RequestSave();
		}

		return code;
	}

	///<summary>クエスト開始演出を一度でも終えた</summary>
	public void EnabledQuestStartAnimation()
	{
		if(IsValidCacheData) {
			CacheData.EnabledQuestStartAnimation();
		}
	}

	///<summary>現在のクエストバリューを保存</summary>
	public void SetActionVariables()
	{
		if(IsValidCacheData) {
			CacheData.SetActionVariables();
		}
	}

	///<summary>マップラストタップ位置の保存</summary>
	public void SetApTapLocation(Location latlon)
	{
		// Changes the tap location without requesting a save; it is written with the next save.
		GetValidCache().N(c => c.LastApTapLocation = latlon);
	}

	///<summary>アクション直後に挟む</summary>
	public void StartAction()
	{
		LocalSave(); // 戦闘でquest_idがnullになる場合があるのでローカルに直保存
	}

	///<summary>ActionからMapScene側の処理に戻る前に呼ぶ</summary>
	public void EndAction()
	{
		var cache = GetValidCache();

		// Captures the current BGM and the pending ResetBgmName on the cache before the local save
		// flag is raised.
		cache.PlayBgmName = AudioManager.Instance.PlayingBgmName;

		cache.ResetBgmName = ResetBgmName;

		cache.N( c => c.Action.ResetUnderActiongAction() );

		// キャッシュ保存確認
		LocalSave();
	}

	///<summary>FgPointへのナビゲート結果の保存</summary>
	public void SetActionPointSetUpSuccessEnable(bool enable)
	{
		if(IsValidCacheData) {
			CacheData.SetActionPointSetUpSuccessEnable(enable);
		}
	}

	///<summary>ネットワーク側にキャッシュ送信</summary>
	public IEnumerator NetworkRequestSave()
	{
		// Without an available MapBody nothing is saved, not even locally.
		if(!MapBody.Available) {
			yield break;
		}

		var gameData = MapBody.Instance.GameData;

		// ローカルと一緒に保存
		LocalSave();

		// The pause request is sent only for the single-player cache; multiplayer stops after the
		// local flag. A web error ends the coroutine.
		if(IsValidCacheData) {
			var request = new Web.RequestQuestPause() {
				quest_id = MapBody.GetQuestID(),
				move_distance = 0.0f,
			};
			var webOperator = new QuestWebOperator<Web.ResponseQuestPause>(request);
			yield return webOperator;

			if(webOperator.Error) {
				yield break;
			}
		}
	}

	///<summary>アプリ終了に備えてローカルに保存する</summary>
	public void LocalSave()
	{
		LocalSaveRequest = true;
	}

	//主人公情報保存
	public void RestoreCheckPoint()
	{
		// Acts only on the single-player cache: snapshot the map data, then mark it restorable.
		if (CacheData == null)
		{
			return;
		}

		CacheData.SetMapData();
		CacheData.SetRestoreEnable();
	}

	public void SetMultiMissionIds(int[] indices)
	{
		// Ignored unless connected and in a room.
		if(!AlneTec.NormerelNetwork.isConnect || !AlneTec.NormerelNetwork.inRoom) {
			return;
		}

		MultiCacheData.SetMissionIds(indices);
	}

	public void Delete()
	{
		// Removes both files on disk; the caches already loaded in memory stay as they are.
		SaveLoadUtility.DeleteByLocal<MapLocalCacheData>(null, SaveLoadFormat.Json);
		SaveLoadUtility.DeleteByLocal<MapMultiLocalCacheData>(null, SaveLoadFormat.Json);
	}

	///<summary>MapSceneで毎ループ呼ぶ</summary>
	public void SaveCheck()
	{
		// The flag is cleared on every call, so several LocalSave calls between loops cause one
		// snapshot.
		if(LocalSaveRequest) {
			SetLocalSaveData();
		}
		LocalSaveRequest = false;

		GetValidCache().N(c => c.SaveIfRequested());
	}

	void SetLocalSaveData()
	{
		// The single-player cache wins; the multiplayer snapshot also needs a connection and a
		// room.
		if(IsValidCacheData) {
			CacheData.SetMapData();
		} else if(IsValidMultiCacheData && AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom) {
			MultiCacheData.SetMapData();
		}
	}

	bool Apply2CacheAndSave(System.Action<MapLocalCacheDataBase> func)
	{
		var cache = GetValidCache();
		if(cache == null) {
			return false;
		} else {
			func(cache);
			cache.RequestSave();
			return true;
		}
	}

	/// <summary>
	/// Returns MultiCacheData when CacheData is null, which may itself be null before either
	/// Initialize has run.
	/// </summary>
	public MapLocalCacheDataBase GetValidCache()
	{
		if(IsValidCacheData) {
			return CacheData;
		} else {
			return MultiCacheData;
		}
	}
}

public static class MapCacheHolderEx
{
	public static bool NeedSearchActionPoint(this MapCacheHolder self)
	{
		// False for a null holder; otherwise true when not restoring or when action point setup
		// did not succeed.
		return self != null && (!self.IsRestoreAll || !self.IsActionPointSetUpSuccess);
	}

	public static int GetActionKeyCodeOrIntMax(this MapCacheHolder self)
	{
		if(self == null) {
			// A null holder yields the same int.MaxValue used as the reset value.
			return int.MaxValue;
		} else {
			return self.GetActionKeyCode();
		}
	}

	public static bool IsMatchActionKeyCodeOrDefault(this MapCacheHolder self)
	{
		return self != null && self.IsMatchActionKeyCode;
	}
}
