/*
 * Wraps the local save data singleton with getters and setters for volumes, sort choices, notice
 * state, cached helpers, tutorial progress and other per-player values. Most setters compare with
 * the stored value and call NeedUpdate only when it differs, which raises a dirty flag. Save
 * writes through LoadUserData.SaveLocalData only while that flag is set, then clears it. Most
 * setters leave the write to a later Save call, while SetOpenMessageId, ClearTodaysMoveDistance,
 * SetTutorialRestorePoint and, by default, SendTelemetry save at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Web;

public class MenuLocalDataUtility : Singleton<MenuLocalDataUtility>
{
	// アップデート状態
	private bool isUpdate_;

	/// <summary>
	/// constructor
	/// </summary>
	public MenuLocalDataUtility()
	{
		// Starts clean, so Save does nothing until some setter marks a change.
		isUpdate_ = false;
	}

	/// <summary>
	/// アップデートが必要か？
	/// </summary>
	public bool IsUpdated
	{
		get
		{
			return isUpdate_;
		}
	}

	/// <summary>
	/// アップデート指定
	/// </summary>
	public void NeedUpdate()
	{
		// Only raises the flag; nothing is written until Save runs.
		isUpdate_ = true;
	}

	/// <summary>
	/// ローカルデータを保存する
	/// </summary>
	public void Save()
	{
		// 保存の必要がなければ終了
		if( isUpdate_ == false )
		{
			// 終了
			return;
		}
		
		// ファイル書き込み処理
		Singleton<LoadUserData>.Instance.SaveLocalData();
		
		// 多分内の処理で成功確認しなくても
		// PlayerPref叩いてるので壊れることは無いはずのでアップデートフラグをOFFにして返す。
		isUpdate_ = false;
	}

	/// <summary>
	/// 音量を取得する
	/// </summary>
	public float GetAudioVolume( Audio type )
	{
		// 取得する音量
		float volume = 0.0f;
		
		// 種類で取得
		switch( type )
		{
		// A type outside BGM, SE and Voice matches no case and returns 0.
		case Audio.BGM:		volume = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;		break;
		case Audio.SE:		volume = Singleton<LocalSaveData.Body>.Instance.SEVolume_;		break;
		case Audio.Voice:	volume = Singleton<LocalSaveData.Body>.Instance.VoiceVolume_;	break;
		}
		
		// 取得できた
		return volume;
	}
	
	/// <summary>
	/// 音量を設定する
	/// </summary>
	public void SetAudioVolume( Audio type, float volume )
	{
		// 確認用の換算ボリュームを退避して、取得と比較確認後に変更通知のフラグを漏れなく行なう

		// 変更されたか確認用
		bool isChange = false;

		// 種類で設定
		switch( type )
		{
		// The comparison is taken before the write so that the flag reflects a real change; exact
		// float inequality means any difference, however small, marks the data dirty.
		case Audio.BGM:
			isChange = Singleton<LocalSaveData.Body>.Instance.BGMVolume_ != volume;
			Singleton<LocalSaveData.Body>.Instance.BGMVolume_ = volume;
			// Only BGM passes the new volume to AudioManager right away; SE and Voice are only
			// stored here.
			SingletonBehaviour<AudioManager>.Instance.UpdateBgmVolume();
			break;
		case Audio.SE:
			isChange = Singleton<LocalSaveData.Body>.Instance.SEVolume_ != volume;
			Singleton<LocalSaveData.Body>.Instance.SEVolume_ = volume;
			// AudioManagerにSE用のボリューム更新指定用の関数が無いので記述しない。
			break;
		case Audio.Voice:
			isChange = Singleton<LocalSaveData.Body>.Instance.VoiceVolume_ != volume;
			Singleton<LocalSaveData.Body>.Instance.VoiceVolume_ = volume;
			// AudioManagerにVoice用のボリューム更新指定用の関数が無いので記述しない。
			break;
		// An undefined Audio value returns before NeedUpdate, so the flag is left as it was.
		default:
			// 予約外なので処理を行なわない
			return;
		}
		
		// 変更されているなら更新指定を行なう
		if( isChange == true )
		{
			// 値が変更された際に通知する
			NeedUpdate();
		}
	}

	public bool GetNotice()
	{
		// 返す(だけ)
		return Singleton<LocalSaveData.Body>.Instance.noticeEnable_;
	}

	/// <summary>
	/// The value is always written, but the data is marked dirty only on a change, so setting the
	/// same value twice needs no save.
	/// </summary>
	public void SetNotice( bool isTrue )
	{
		// 変更されたか確認用
		bool isChangedValue = Singleton<LocalSaveData.Body>.Instance.noticeEnable_ != isTrue;
		
		// 設定する
		Singleton<LocalSaveData.Body>.Instance.noticeEnable_ = isTrue;
		
		// 変更されているなら更新指定を行なう
		if( isChangedValue == true )
		{
			// 値が変更された際に通知する
			NeedUpdate();
		}
	}

	/// <summary>
	/// 並び替え種別の取得処理
	/// </summary>
	public MenuProperty.SortType GetSortType( Sort type )
	{
		// ローカルデータ
		LocalSaveData.Body local = Singleton<LocalSaveData.Body>.Instance;
		
		// 取得用
		int work = 0;

		// 種類で取得を行なう
		switch( type )
		{
		// An unknown Sort leaves work at 0, which Index2SortType maps to SortType.None; a stored
		// int outside the enum comes back as SortType.New.
		case Sort.PartyEdit:			work = local.partySortType_;				break;
		case Sort.YaorozuTable:			work = local.yaorozuTableSortType_;			break;
		case Sort.EquipmentTable:		work = local.equipmentTableSortType_;		break;
		case Sort.ModificationEquipment:  work = local.modificationSortType_;		break;
		case Sort.HelperSelect:			work = local.helperSelectSortType_;		    break;
		}
		
		// 取得
		return MenuProperty.Index2SortType( work );
	}

	/// <summary>
	/// 並び替え種別の設定処理
	/// </summary>
	public void SetSortType( Sort type, MenuProperty.SortType sortType )
	{
		// 変更されたか確認用
		bool isChangedValue = false;
		// Sort choices are stored as plain ints using the enum's underlying value; e.g.
		// SortType.Level becomes 4.
		int work = MenuProperty.SortType2Index( sortType );
		
		// ローカルデータ
		LocalSaveData.Body local = Singleton<LocalSaveData.Body>.Instance;
		
		// 種類で設定を行なう
		switch( type )
		{
		case Sort.PartyEdit:			isChangedValue = local.partySortType_ != work;				local.partySortType_ = work;			break;
		case Sort.YaorozuTable:			isChangedValue = local.yaorozuTableSortType_ != work;		local.yaorozuTableSortType_ = work;		break;
		case Sort.EquipmentTable:		isChangedValue = local.equipmentTableSortType_ != work;		local.equipmentTableSortType_ = work;	break;
		case Sort.ModificationEquipment:  isChangedValue = local.modificationSortType_ != work;		local.modificationSortType_ = work;	    break;
		case Sort.HelperSelect:			isChangedValue = local.helperSelectSortType_ != work; 		local.helperSelectSortType_ = work;     break;
		}
		
		// 変更されているなら更新指定を行なう
		if( isChangedValue == true )
		{
			// 値が変更された際に通知する
			NeedUpdate();
		}
	}

	/// <summary>
	/// 開封した告知メッセージID取得処理
	/// </summary>
	public List<int> GetOpenMessageId()
	{
		// 値を返す(だけ)
		return Singleton<LocalSaveData.Body>.Instance.opendMessageIds_;
	}

	/// <summary>
	/// 開封した告知メッセージID設定設定処理
	/// </summary>
	public void SetOpenMessageId( List<int> openIds )
	{
		// 比較するために予め昇順にしておく
		Singleton<LocalSaveData.Body>.Instance.opendMessageIds_.Sort();
		// Both lists are sorted in place so that SequenceEqual ignores order; this also reorders
		// the list the caller passed in.
		openIds.Sort();

		// 変更されたか確認する
		if( Enumerable.SequenceEqual( openIds, Singleton<LocalSaveData.Body>.Instance.opendMessageIds_ ) == true )
		{
			// Equal contents return here, with no copy, no pruning and no save.
			return; // 同じなら処理を行わない
		}

		// 既に保有しているTagIDに対して処理を行う
		Singleton<LocalSaveData.Body>.Instance.opendMessageIds_.Clear();
		// The IDs are copied into the stored list, so it does not become the caller's list object.
		Singleton<LocalSaveData.Body>.Instance.opendMessageIds_.AddRange( openIds );

		// チュートリアル終了情報からすでに開いた告知は削除を行なう
		MenuHomeInfoCheck.RemoveMessageId( LoadUserData.User.HomeInfoCheckParam, Singleton<LocalSaveData.Body>.Instance.opendMessageIds_ );
		
		// 変更フラグを付ける
		NeedUpdate();
		// Opened message IDs are written at once instead of waiting for a later Save.
		Save();
	}

	/// <summary>
	/// 番号
	/// </summary>
	public int GetCurrentPartyIndex()
	{
		// 値を返す(だけ)
		return Singleton<LocalSaveData.Body>.Instance.currentPartyIndex_;
	}

	/// <summary>
	/// 番号設定
	/// </summary>
	public void SetCurrentPartyIndex( int index )
	{
		// 値が変更された際に通知する
		if( Singleton<LocalSaveData.Body>.Instance.currentPartyIndex_ != index )
		{
			// アップデートが必要であることを伝える
			NeedUpdate();
		}

		// パーティー番号を保存する
		Singleton<LocalSaveData.Body>.Instance.currentPartyIndex_ = index;
	}
	
	/// <summary>
	/// クエストへの出撃設定の切り替え
	/// </summary>
	private void SetSallyPartyFlag( int index, bool isTrue )
	{
		// パーティー取得
		PartyData partyData = Singleton<LoadUserData>.Instance.Data.PartyList[ index ];
		
		// のキャラクターに設定を行なう
		foreach( MenuCharacterData yaoroz in partyData.YaorozuList )
		{
			// なければ飛ばす
			if( yaoroz == null )
			{
				// Null entries in YaorozuList are skipped.
				continue;
			}

			// 設定する
			yaoroz.InSally = isTrue;
		}
	}

	/// <summary>
	/// ヘルパー情報取得
	/// </summary>
	public ResponseHelperSelect.HelperInfo[] GetHelperInfo()
	{
		// 返す
		return Singleton<LocalSaveData.Body>.Instance.helperInfo_;
	}

	/// <summary>
	/// ヘルパー情報格納[設置日時から1時間以内なら上書きしない]
	/// </summary>
	public bool IsPermitUpdateHelperInfo()
	{
		// 日付が指定されていなければ更新を行なう
		DateTime saveTime;
		// An empty stored time, which ClearHelperInfo leaves, or one that cannot be parsed, allows
		// an update.
		if ( DateTime.TryParse( Singleton<LocalSaveData.Body>.Instance.LatestTimeAtHelperData_, out saveTime ) == false )
		{
			// 格納を行う
			return true;
		}

		// ヘルパーデータが無ければ更新する
		if( Singleton<LocalSaveData.Body>.Instance.helperInfo_ == null ||
		    Singleton<LocalSaveData.Body>.Instance.helperInfo_.Length <= 0 )
		{
			// ヘルパーデータを格納していなかったら格納を行う
			return true;
		}
		// 日付時間を進める
		saveTime = saveTime.AddHours( 1 );
		// 0以下の時、saveTimeの方が現在時刻以前なので格納できる。
		if(saveTime.CompareTo(DateTime.Now) <= 0)
		{
			// An update is allowed once an hour has passed since the data was stored; e.g. data
			// stored at 10:00 local time may be replaced from 11:00 on.
			return true;
		}
		// この時点で格納できない
		return false;
	}
	
	/// <summary>
	/// 格納する
	/// </summary>
	public void SetHelperInfo( ResponseHelperSelect.HelperInfo[] helperInfo )
	{
		// 再調整 1時間以上超えていなければ上書きを行なわない
		if( IsPermitUpdateHelperInfo() == false )
		{
			// 格納を行わない
			return;
		}

		// ヘルパーデータを格納する
		Singleton<LocalSaveData.Body>.Instance.helperInfo_ = helperInfo;
		// 最新の時間を保存するために現時間を記入する
		Singleton<LocalSaveData.Body>.Instance.LatestTimeAtHelperData_ = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
		// 値が変更された際に通知する
		NeedUpdate();
	}

	/// <summary>
	/// クリアを行なう
	/// </summary>
	public void ClearHelperInfo()
	{
		// 空で格納する
		Singleton<LocalSaveData.Body>.Instance.helperInfo_ = new ResponseHelperSelect.HelperInfo[ 0 ];
		// 空文字で上書き
		Singleton<LocalSaveData.Body>.Instance.LatestTimeAtHelperData_ = string.Empty;
		// 値が変更された際に通知する
		NeedUpdate();
	}

	/// <summary>
	/// プレイヤーID表示のための取得処理
	/// </summary>
	public string GetPlayerIdForView()
	{
		// 用意
		string ret = string.Empty;

		// 変換を試みる
		long playerId;
		// A non-numeric ID gives an empty string; a numeric one gets group separators, e.g.
		// 1234567 becomes 1,234,567 under a culture that groups with commas.
		if( long.TryParse( Singleton<UserIdentifier.Body>.Instance.uniqueId_, out playerId ) == true )
		{
			// 数値が取得できた時は桁区切りを行なう
			ret = string.Format( "{0:#,0}", playerId );
		}

		// 返す
		return ret;
	}

	/// <summary>
	/// 体重の値を取得する
	/// </summary>
	public int GetWeight()
	{
		// 返すだけ
		return Singleton<LocalSaveData.Body>.Instance.weight_;
	}

	/// <summary>
	/// 体重の値を設定する
	/// </summary>
	public void SetWeight( int weight )
	{
		// 変化が無いなら終了
		if( weight == Singleton<LocalSaveData.Body>.Instance.weight_ )
		{
			// 処理を行なわない
			return;
		}
		// 値を設定する
		Singleton<LocalSaveData.Body>.Instance.weight_ = weight;
		// 変更を通知する
		NeedUpdate();
	}

	/// <summary>
	/// クリアしたクエストを確認する
	/// </summary>
	public bool IsClearedQuestId( int questMasterId )
	{
		// リストの中にクエスト情報が存在するか確認する
		return Singleton<LocalSaveData.Body>.Instance.clearQuestIds_.Exists( (data) => data == questMasterId );
	}
	
	/// <summary>
	/// クリアしているクエストを押しておく
	/// </summary>
	public void SetClearQuestId( int questMasterId )
	{
		// クリアしているクエストだったら終了
		if( IsClearedQuestId( questMasterId ) == true )
		{
			// 何も行なわずに終了する
			return;
		}
		
		// クリアしているクエストを押しておく
		Singleton<LocalSaveData.Body>.Instance.clearQuestIds_.Add( questMasterId );
		// 値が変更された際に通知する
		NeedUpdate();
	}

	/// <summary>
	/// フリー参加マップの最終参加難易度を取得する
	/// </summary>
	public int GetDifficultyOnFreeMap()
	{
		// 返す(だけ)
		return Singleton<LocalSaveData.Body>.Instance.latestDifficultyOnFreeMap_;
	}

	/// <summary>
	/// フリー参加マップの最終参加難易度を設定する
	/// </summary>
	public void SetDifficultyOnFreeMap( int difficulty )
	{
		// 変化が無いなら終了
		if( GetDifficultyOnFreeMap() == difficulty )
		{
			return;
		}
		// 値を設定する
		Singleton<LocalSaveData.Body>.Instance.latestDifficultyOnFreeMap_ = difficulty;
		// 変更を通知する
		NeedUpdate();
	}

	/// <summary>
	/// 今日歩いた距離を取得する
	/// </summary>
	public float GetTodaysMoveDistance()
	{
		// Within this class the value is only read and cleared, never added to.
		return Singleton<LocalSaveData.Body>.Instance.todayMoveMeter_;
	}

	/// <summary>
	/// 今日歩いた距離をクリアする
	/// </summary>
	public void ClearTodaysMoveDistance()
	{
		// 変更が無いなら終了
		if( Singleton<LocalSaveData.Body>.Instance.todayMoveMeter_ <= 0 )
		{
			// 処理を終了する
			return;
		}

		// 値を設定する
		Singleton<LocalSaveData.Body>.Instance.todayMoveMeter_ = 0.0f;
		// 変更を通知する
		NeedUpdate();
		
		// ファイル書き込み処理
		Save();
	}

	/// <summary>
	/// 直近に取得したカロリー情報を表示するかどうか
	/// </summary>
	public bool IsShowLogsTodaysCalory()
	{
		// 取得
		return Singleton<LocalSaveData.Body>.Instance.isShowLogsTodaysCalory_;
	}

	/// <summary>
	/// 直近に取得したカロリー情報を表示するかどうか
	/// </summary>
	public void SetShowLogsTodaysCalory( bool isShow )
	{
		// 変化が無いなら終了
		if( IsShowLogsTodaysCalory() == isShow )
		{
			return;
		}
		// 値を設定する
		Singleton<LocalSaveData.Body>.Instance.isShowLogsTodaysCalory_ = isShow;
		// 変更を通知する
		NeedUpdate();
	}

	/// <summary>
	/// チュートリアル閲覧完了済みかどうか
	/// </summary>
	public bool IsViewedTutorial( MenuTutorialImage.Type typeId )
	{
		// リスト内に存在するか
		return Singleton<LocalSaveData.Body>.Instance.viewedTutorial_.Exists( (item) => item == typeId );
	}

	/// <summary>
	/// チュートリアル閲覧完了済みにする
	/// </summary>
	public void SetViewedTutorial( MenuTutorialImage.Type typeId )
	{
		// 済みなら終了する
		if( IsViewedTutorial( typeId ) == true )
		{
			// 終了する
			return;
		}

		// 完了に登録する
		Singleton<LocalSaveData.Body>.Instance.viewedTutorial_.Add( typeId );
		// 変更を通知する
		NeedUpdate();
	}

	/// <summary>
	/// チュートリアルの再開位置を取得する
	/// </summary>
	public MenuProperty.TutorialRestorePoint GetTutorialRestorePoint()
	{
		// return
		return Singleton<LocalSaveData.Body>.Instance.menuTutorialRestorePoint_;
	}

	/// <summary>
	/// チュートリアルの再開位置を設定する
	/// </summary>
	public void SetTutorialRestorePoint( MenuProperty.TutorialRestorePoint pointId )
	{
		// 指定したIDが変更前と同じなら
		if( GetTutorialRestorePoint() == pointId )
		{
			// 処理をしない
			return;
		}

		// 送信
		switch( pointId )
		{
		// Each listed restore point sends its telemetry stage before the point is stored;
		// NameEntry and None send nothing. SendTelemetry may already save, and the NeedUpdate
		// below raises the flag again for the Save that follows.
		case MenuProperty.TutorialRestorePoint.MovieEnd:	SendTelemetry( Telemetry.TutorialRecord.Stage.MovieFinish );	break;
		case MenuProperty.TutorialRestorePoint.IntroEnd:	SendTelemetry( Telemetry.TutorialRecord.Stage.IntroFinish );	break;
		case MenuProperty.TutorialRestorePoint.QuestEnd:	SendTelemetry( Telemetry.TutorialRecord.Stage.QuestFinish );	break;
		case MenuProperty.TutorialRestorePoint.GachaEnd:	SendTelemetry( Telemetry.TutorialRecord.Stage.GachaFinish );	break;
		case MenuProperty.TutorialRestorePoint.Complete:	SendTelemetry( Telemetry.TutorialRecord.Stage.AllFinish );		break;
		}
		
		// 値を設定する
		Singleton<LocalSaveData.Body>.Instance.menuTutorialRestorePoint_ = pointId;
		// 変更を通知する
		NeedUpdate();
		// 保存
		Save();
	}

	/// <summary>
	/// テレメトリの送信
	/// </summary>
	public void SendTelemetry( Telemetry.TutorialRecord.Stage stage, bool save = true )
	{
		// 保存データへの参照を取る
		LocalSaveData.Body body = Singleton<LocalSaveData.Body>.Instance;
		
		// 逆行する場合は送信しない
		if( body.TutorialTelemetryStage >= (int)stage )
		{
			// Stages only move forward: a stage whose enum value is at or below the last one sent
			// is neither sent nor recorded.
			return;
		}
		
		// テレメトリの送信
		Telemetry.TutorialRecord.Send( stage );
		// 送信したステージを保存
		body.TutorialTelemetryStage = (int)stage;
		// 変更を通知する
		NeedUpdate();

		// Passing false lets a caller collect several changes before a single Save.
		if( save == true )
		{
			// 保存
			Save();
		}
	}
	
	/// <summary>
	/// 音量種別
	/// </summary>
	public enum Audio
	{
		/// <summary>
		/// These values choose the stored volume field in GetAudioVolume and SetAudioVolume.
		/// </summary>
		BGM,		// BGM
		SE,			// SE
		Voice,		// Voice
	}

	/// <summary>
	/// 並び替え処理の種別
	/// </summary>
	public enum Sort
	{
		/// <summary>
		/// Each value chooses one stored sort field in GetSortType and SetSortType.
		/// </summary>
		PartyEdit,	// 編成
		YaorozuTable,	// 図鑑錬成対象
		EquipmentTable,	// 図鑑錬成対象(装備品)
		ModificationEquipment, // 装備品強化対象
		HelperSelect,	// ヘルパー選択
	}
}
