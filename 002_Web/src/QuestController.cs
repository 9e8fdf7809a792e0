/*
 * Drives a quest's lifecycle on the map: it prepares game data (choosing shared missions first in
 * multiplayer), plays either the opening sequence or a restore sequence, and shows the result
 * banner. Initialize must succeed before Execute, because Execute reads GameData.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// クエスト制御
/// </summary>
[System.Serializable]
public class QuestController
{
    public QuestController()
    {
    }

    /// <summary>
    /// クエスト進行ゲーム上データ.
    /// </summary>    
    public QuestGameData GameData
    {
        get;
        private set;
    }
    
    public IEnumerator Initialize(QuestStartData startData, MapCacheHolder cache, Ref<bool> isMultiResult)
    {
        if (startData.QuestData.IsMapMultiQuest)
        {
            // If the multiplayer mission setup fails, GameData is left unset and the caller sees
            // the false result.
            yield return this.SetMultiMissionIds(startData.QuestData, startData.Missions, cache, isMultiResult);
            if (!isMultiResult)
            {
                yield break;
            }
        }
        this.GameData = new QuestGameData(startData);
    }

	IEnumerator SetMultiMissionIds(QuestData questdata, QuestMissionHolder missions, MapCacheHolder cacheHolder, Ref<bool> isMultiResult)
	{
		if(!questdata.IsMapMultiQuest)
		{
			RefEx.Set(isMultiResult, true);
			yield break;
		}
		if (!MapMultiController.IsConnectInRoom)
		{
			RefEx.Set(isMultiResult, false);
			yield break;
		}
		// Mission ids already in the multi cache are reused, so a restored session keeps the same
		// missions without drawing them again.
		int[] ids = cacheHolder.MultiCacheData.N(c => c.MissionIds);
		if( ids.IsNullOrEmpty() )
		{
			//	ミッション抽選（ホストのみ）
			if (AlneTec.NormerelNetwork.isHost)
			{
				ids = missions.PickupMapMultiMissions(questdata.GetMapSplitSize());
				// The host sends the chosen main mission ids so that the other players can wait
				// for them.
				MapBody.GetMultiController().SendMissionIndices(missions.CurrentMainMissionIds);
			}
			//	ミッション抽選を待つ
			else
			{
				var success = new Ref<bool>();
				var result = new Ref<int[]>();
				yield return MapBody.GetMultiController().WaitForMissionIndices(success, result);
				// Failing to receive the ids, or receiving an empty list, ends the quest as
				// interrupted.
				if (success && RefEx.Get(result).HasAny())
				{
					ids = RefEx.Get(result);
				}
				else
				{
					SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.Interrupt);
					RefEx.Set(isMultiResult, false);
					yield break;
				}
			}
		}
		missions.SetPickedMainMissions(ids);
		// The ids are stored in the cache so that a later restore takes the reuse path above.
		cacheHolder.SetMultiMissionIds(ids);
		RefEx.Set(isMultiResult, true);
	}

    /// <summary>
    /// クエスト実行.
    /// </summary>    
    public IEnumerator Execute( MapCacheHolder cache, bool isActionPointSetupSuccess )
    {
		if (!cache.IsQuestStartAnimation)
		{
			// The full opening runs only when the start animation has not played yet and no full
			// multiplayer restore is pending; otherwise control falls through to the restore path
			// below.
			if( cache.MultiCacheData == null || !cache.IsRestoreAll )
			{
				//	フェードインが終わるまで待機
				yield return new WaitForSeconds(0.25f);

				//	危険度表示
				yield return SingletonBehaviour<MapHud>.Instance.ShowCautionDialog();

				//	クエスト開始アクションが未実行なら実行
				var startAction = this.GameData.N(g => g.QuestData.GetMapAction());
				if (startAction != null && startAction.IsValid)
				{
					yield return SingletonBehaviour<MapActionExecuter>.Instance.WaitForPlayStartActionOrSkip( startAction );
				}

				//	リーダー会話メニュー表示
				yield return MapMissionMenu.WaitForShowMissionMenuOrSkip();

				SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();

				//	ソナヲン表示
				if (SingletonBehaviour<MapRaderEffect>.IsValid)
				{
					SingletonBehaviour<MapRaderEffect>.Instance.SetActive( true );
				}

				//	育成ボイス
				int voiceCharaId = this.GameData.PartyList[RandomUtility.Range(0, this.GameData.PartyList.Count)].CharaData.MasterId;
				AudioManager.PlayVoice( voiceCharaId, Voice.MapStart );

				// スタートバナーを表示
				if( SingletonBehaviour<MapBannerManager>.IsValid )
				{
					yield return SingletonBehaviour<MapBannerManager>.Instance.ShowStartBanner();
				}
				MapTutorialManager.SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.QuestStart);
				// Marks the opening as played, so a later Execute goes straight to the restore
				// path.
				cache.EnabledQuestStartAnimation();
				yield break;
			}
		}
		// From here on, the restore path runs: resetting the guide point, turning the radar on,
		// then either replaying the cached action or reshowing the mission action.
		SingletonBehaviour<MapGuideManager>.Instance.SetGuideActionPoint(cache.GuideActionPointId, -1);
		SingletonBehaviour<MapRaderEffect>.Instance.SetActive( true );
		if( cache.IsPlayingAction )
		{
			// クエスト開始アクションが再生中なら再度再生
			yield return SingletonBehaviour<MapActionExecuter>.Instance.WaitForPlayRestoreAction(cache.Action);
		}
		else
		{
			// 再度表示・SE再生
			MapActionExecuter.PlayMissionActionCoroutineOrSkip();
		}
		// Clearing the flag means a later Execute in the same session does not treat the data as a
		// full restore.
		cache.IsRestoreAll = false;
		SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();
	}

	public IEnumerator Finished( QuestResultData result )
	{
		// Free quests, and quests with no game data, show no banner; a result that is neither
		// clear nor failed also shows none.
		if( SingletonBehaviour<MapBannerManager>.IsValid && this.GameData != null && !this.GameData.QuestData.IsFreeQuest )
		{
			if(result.IsClear)
			{
				yield return SingletonBehaviour<MapBannerManager>.Instance.ShowClearBanner();
			}
			else if(result.IsFailed)
			{
				yield return SingletonBehaviour<MapBannerManager>.Instance.ShowFailedBanner();
			}
		}
	}
}
