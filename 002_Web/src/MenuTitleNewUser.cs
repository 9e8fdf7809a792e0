/*
 * Runs title-screen menu flows as coroutines: new-user setup, resuming or retiring an interrupted
 * single or multiplayer quest, a terms-of-service dialog, a tap guard, and helpers that run
 * coroutines on throwaway components. Results are not returned from the coroutines. Callers yield
 * on a coroutine and then read polled properties such as SelectId, IsClose, ResultId, Success or
 * IsFinish. MenuTitleResumeQuest.Setup must run before ResumeQuestCoroutine, because the handlers
 * read master data that Setup stores. Data for MenuListCoroutineAction must be added before Proc
 * starts its per-frame loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;


/// <summary>
/// 新規ユーザ作成メニュー
/// </summary>
public class MenuTitleNewUser
{
	/// <summary>
	/// Transform under which Execute creates both dialogs; the constructor only stores it.
	/// </summary>
	Transform parent_;
	MenuTitleConfirmCreate confirm_;
	MenuTitleConnectBralavex connectBralavex_;


	/// <summary>
	/// Starts false. CreateUserData sets it true only on a non-null response, and TakeOverUserData
	/// copies the takeover screen's result into it. The internal setter lets other code in the
	/// assembly overwrite it.
	/// </summary>
	public bool Success
	{
		internal set; get;
	}


	/// <summary>
	/// Only TakeOverUserData sets this, mirroring Success, so the create path leaves it false.
	/// </summary>
	public bool IsTakeOver
	{
		private set; get;
	}


	/// <summary>
	/// Builds both dialogs, shows the confirm dialog and runs the chosen path. It loops back only
	/// when the takeover screen ends with Cancel, and destroys both dialogs once the loop ends.
	/// </summary>
	public IEnumerator Execute()
	{
		// 表示対象作成
		confirm_ = new MenuTitleConfirmCreate(parent_);
		connectBralavex_ = new MenuTitleConnectBralavex(parent_);
		// 初期状態は非表示
		connectBralavex_.SetActive(false);

		bool isOnceMore = false;
		do
		{
			isOnceMore = false;

			// 確認ダイアログ処理
			confirm_.SetActive(true);
			// Polls every frame until the confirm dialog reports a choice other than None.
			yield return new WaitUntil(() => confirm_.SelectId != MenuTitleConfirmCreate.Select.None);
			confirm_.SetActive(false);
			// A SelectId other than Create or TakeOver runs nothing, and because isOnceMore stays
			// false the loop ends.
			switch (confirm_.SelectId)
			{
				// 新規作成
				case MenuTitleConfirmCreate.Select.Create:
				{
					yield return CreateUserData();
				} break;
				// 引き継ぎ
				case MenuTitleConfirmCreate.Select.TakeOver:
				{
					yield return TakeOverUserData();

					// A cancelled takeover returns the user to the confirm dialog. Success may
					// already hold false from TakeOverUserData.
					if (connectBralavex_.IsSelect == MenuDialogBase.Select.Cancel)
					{
						// もう一回
						isOnceMore = true;
					}
				} break;
			}

			// 選択状態をクリアする
			connectBralavex_.ClearSelect();
			// Both selections must be cleared before the next pass; otherwise the WaitUntil above
			// would see the stale SelectId and pass at once.
			confirm_.ClearSelect();
		}
		// もう一回やるかどうか
		while (isOnceMore);

		// 破棄
		connectBralavex_.Destroy();
		confirm_.Destroy();

		yield return null;
	}


	/// <summary>
	/// Sends the create-account request and waits on it. A null Success response leaves Success
	/// false and Execute does not loop back. A non-null response stores guestId_ and uniqueId_ in
	/// the UserIdentifier singleton, then sends telemetry.
	/// </summary>
	IEnumerator CreateUserData()
	{
		// webopリクエスト作成
		var webOperator = new MenuWebOperator<CreateAccountWebOperator.Result>(
			CreateAccountWebOperator.Request("といろくん"));

		yield return webOperator;

		var responce = webOperator.Success;
		if (responce != null)
		{
			// 新規情報更新
			Singleton<UserIdentifier.Body>.Instance.guestId_ = responce.guestId_;
			Singleton<UserIdentifier.Body>.Instance.uniqueId_ = responce.uniqueId_;
			// Save is yielded on before Success becomes true, so the stored ids are written first.
			yield return Singleton<UserIdentifier.Body>.Instance.Save();

			// Telemetry:アカウント作成では新規作成フラグのみ異なるため、ここで結果送信。
			Telemetry.CreateAccountRecord.Send();

			// 作成成功
			this.Success = true;
			Singleton<MenuLocalDataUtility>.Instance.SendTelemetry(
				Telemetry.TutorialRecord.Stage.CreateUser);
		}

		// ここで終了
		yield break;
	}



	/// <summary>
	/// Shows the takeover screen and waits for IsClose. It copies Success, then calls ClearClose so
	/// a later reopen does not pass the wait immediately, and hides the screen.
	/// </summary>
	IEnumerator TakeOverUserData()
	{
		// 初期ステップ
		connectBralavex_.SetActive(true);

		// Bralavex画面が閉じるまで待つ
		yield return new WaitUntil(() => connectBralavex_.IsClose);

		// 結果を反映
		this.Success = connectBralavex_.Success;

		// 表示消去
		connectBralavex_.ClearClose();
		// bralavex画面を表示をキャンセルする
		connectBralavex_.SetActive(false);

		// 引き継いだかどうか
		this.IsTakeOver = this.Success;

		yield return null;
	}



	/// <summary>
	/// Dialogs are created in Execute, not here, so a new instance holds no UI objects yet.
	/// </summary>
	public MenuTitleNewUser(Transform parent)
	{
		parent_ = parent;
		confirm_ = null;
		connectBralavex_ = null;

		this.Success = false;
		this.IsTakeOver = false;
	}

}


/// <summary>
/// クエスト中断処理のベース
/// </summary>
public abstract class MenuTitleResumeBaseQuest
{
	/// <summary>
	/// 処理を実行する
	/// </summary>
	public abstract IEnumerator ProcCoroutine();

	/// <summary>
	/// Only subclasses change this, through SetResultId; the constructor starts it at None.
	/// </summary>
	private MenuTitleResumeQuest.Result resultId_;
	public MenuTitleResumeQuest.Result ResultId
	{
		get { return resultId_; }
	}

	protected void SetResultId(MenuTitleResumeQuest.Result resultId)
	{
		resultId_ = resultId;
	}

	public MenuTitleResumeBaseQuest()
	{
		this.SetResultId(MenuTitleResumeQuest.Result.None);
	}
}


/// <summary>
/// マルチ中断の処理
/// </summary>
public class MenuTitleResumeMultiQuest : MenuTitleResumeBaseQuest
{
	/// <summary>
	/// クエストのマスタデータ
	/// </summary>
	private QuestMasterData masterData_;

	/// <summary>
	/// 親となるオブジェクト ゲームオブジェクトを生成するために必要
	/// </summary>
	private GameObject object_;

	/// <summary>
	/// 中断のレスポンス
	/// </summary>
	private Web.ResponseQuestResume responseResume_;


	/// <summary>
	/// Must be called before ProcCoroutine, which dereferences masterData_ and object_. Also resets
	/// the result to None.
	/// </summary>
	public void Setup(QuestMasterData masterData, GameObject parentObject)
	{
		this.masterData_ = masterData;
		this.object_ = parentObject;
		this.SetResultId(MenuTitleResumeQuest.Result.None);
	}

	public MenuTitleResumeMultiQuest()
	{
		this.masterData_ = null;
	}


	/// <summary>
	/// クエストの中断を処理をする
	/// </summary>
	public override IEnumerator ProcCoroutine()
	{
		// クエスト中断リクエスト
		var request = new Web.RequestQuestResume(){quest_id = this.masterData_.id_};
		// 例外、エラー処理込みのリクエスト処理
		var webOperator = new QuestWebOperator<Web.ResponseQuestResume>((WebOperator.RequestMessage)request,
				QuestWebOperatorErrorFollow.Close);
		// QuestWebOperator is given QuestWebOperatorErrorFollow.Close. On error the coroutine ends
		// with ResultId left as Setup set it.
		yield return webOperator;
		if (webOperator.Error)
		{
			yield break;
		}
		this.responseResume_ = webOperator.Success;

		Ref<MapMultiLocalCacheData> refData = new Ref<MapMultiLocalCacheData>();
		// Looks up the local multiplayer cache by the room password from the response. refData may
		// end up holding null.
		yield return MapCacheHolder.GetMultiCacheDataForTitle(responseResume_.quest_status.password, refData);

		// After this reset, only DialogResultCallback (with 0) can set Cancel; any other answer
		// keeps None and continues toward resuming.
		this.SetResultId(MenuTitleResumeQuest.Result.None);
		string title = MixedTextMasterData.GetValue("MenuDialogTitleResumeQuest");
		string message = string.Format(MixedTextMasterData.GetValue("MenuDialogMsgResumeQuest"), masterData_.name_);
		// 再開するかどうか
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(title, message, DialogResultCallback, "再開する", "再開しない");
		if (this.ResultId != MenuTitleResumeQuest.Result.Cancel)
		{
			// Resuming needs at least one member whose quest_status is exactly "Started"; an empty
			// member list gives false.
			bool canResume = responseResume_.multi_quest_member_status.Any(status => status.quest_status == "Started");
			if (!canResume)
			{
				title = MixedTextMasterData.GetValue("MultiNotReturnDiagTitle");
				message = MixedTextMasterData.GetValue("MultiNotReturnEndDiagMsg");
				yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message);
				// Cancel here routes into RetireCoroutine below.
				this.SetResultId(MenuTitleResumeQuest.Result.Cancel);
			}
			else
			{
				MapMultiLocalCacheData cacheData = refData.Get();
				// A missing cache, or one with IsEnableRestore false, also ends in Cancel and
				// retirement.
				if (cacheData == null || !cacheData.IsEnableRestore)
				{
					yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(
						"MenuNotReturnDiagTitle",
						"MultiNotReturnBrokenDiagMsg");

					this.SetResultId(MenuTitleResumeQuest.Result.Cancel);
				}
				else
				{
					Ref<bool> success = new Ref<bool>();
					// If the distance check fails, the coroutine exits with ResultId still None,
					// so nothing is retired.
					yield return WaitUntilCheckDistance(cacheData, success);
					if (!(bool)success)
					{
						yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(
							"MultiNotReturnDiagTitle",
							"MultiNotReturnRangeDiagMsg");
						yield break;
					}
				}
			}
		}

		// Each Cancel path reaches this point: user declined, no started member, or broken cache.
		// The cache passed on may be null.
		if (this.ResultId == MenuTitleResumeQuest.Result.Cancel)
		{
			yield return RetireCoroutine(refData.Get());
			yield break;
		}

		// Reuses an existing MenuMunComponent on the parent object and adds one only if none is
		// present.
		MenuMunComponent mun = object_.GetComponent<MenuMunComponent>();
		if (mun == null)
		{
			mun = object_.AddComponent<MenuMunComponent>();
		}

		// ロビー参加
		mun.JoinLobby(Singleton<UserIdentifier.Body>.Instance.uniqueId_);
		// 結果を待つ
		yield return new WaitUntil(() => mun.LatestResultId != MenuMunComponent.Result.None);
		// Any result other than JoinedLobby shows the not-found dialog and leaves ResultId None.
		if (mun.LatestResultId == MenuMunComponent.Result.JoinedLobby)
		{
			// 部屋リストを取る
			mun.SetRoomList();
			// Matches the room whose name CompareTo reports as equal to the cached RoomName. The
			// cache is non-null here because of the earlier check.
			PelnoTia.RoomData roomData = mun.RoomList.Find(room => 
					room.name.CompareTo(refData.Get().RoomName) == 0);
			if (roomData != null)
			{
				// トップページから飛ばずに出撃画面に飛んで復帰するパラメータを作る
				MenuSallyParam.BaseSelect param = null;
				// Free quests resume through FreeMapSelect and every other type through
				// QuestSelect, matching the single-player path.
				if (this.masterData_.type_ == QuestType.Free)
				{
					param = new MenuSallyParam.FreeMapSelect();
				}
				else
				{
					param = new MenuSallyParam.QuestSelect();
				}
				param.MasterData = this.masterData_;
				param.IsSuspend = true;
				// The wrapped parameter carries the resume response to the Sally scene, where the
				// quest restarts from suspension.
				var multiParam = new MenuSallyParam.MultiQuestSelect(param);
				multiParam.ResponseResume = this.responseResume_;
				MenuSceneDeliverParam.Create(MenuManager.Scene.Sally, multiParam);
				this.SetResultId(MenuTitleResumeQuest.Result.Complete);
			}
			else
			{
				title = MixedTextMasterData.GetValue("MultiNotReturnDiagTitle");
				message = MixedTextMasterData.GetValue("MultiNotReturnEndDiagMsg");
				yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message);
				// With no matching room the quest is retired. A successful retire sets ResultId to
				// Complete, not Cancel.
				yield return RetireCoroutine(refData.Get());
			}
		}
		else
		{
			// 参加出来ていない
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(
				"MultiNotReturnDiagTitle",
				"MultiNotReturnFoundDiagMsg");
		}
	}

	/// <summary>
	/// クエストのリタイア
	/// </summary>
	private IEnumerator RetireCoroutine(MapMultiLocalCacheData cacheData)
	{
		// 戻す距離
		float moveDist = 0.0f;
		// The distance sent is 0 when either the cache or its QuestStatus is missing.
		if (cacheData != null && cacheData.QuestStatus != null)
		{
			moveDist = cacheData.QuestStatus.MoveDistance;
		}

		// クエストリタイアリクエスト
		var request = new Web.RequestQuestRetire(){quest_id = this.masterData_.id_,
				move_distance = moveDist};
		// 例外、エラー処理込みのリクエスト処理
		var webOperator = new QuestWebOperator<Web.ResponseQuestRetire>((WebOperator.RequestMessage)request,
				QuestWebOperatorErrorFollow.Close);
		yield return webOperator;
		// On error nothing local is cleared and ResultId keeps its previous value.
		if (!webOperator.Error)
		{
			// トップ画面へ
			MenuSceneDeliverParam.Create(MenuManager.Scene.Home, null);

			// キャッシュデータを削除
			SaveLoadUtility.DeleteByLocal<MapMultiLocalCacheData>(null, SaveLoadFormat.Json);

			// データ側の出撃時状態を解除する
			int curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
			// Indexes the party list by the current party index and clears InSally on each
			// non-null member.
			PartyData partyData = Singleton<LoadUserData>.Instance.Data.PartyList[curPartyIndex];
			foreach (var character in partyData.YaorozuList)
			{
				if (character == null)
				{
					continue;
				}
				character.InSally = false;
			}

			this.SetResultId(MenuTitleResumeQuest.Result.Complete);
		}
	}

	/// <summary>
	/// 中断確認ダイアログのコールバック処理
	/// </summary>
	/// <param name="num">ユーザ選択結果</param>
	private void DialogResultCallback(int num)
	{
		// Only the value 0 changes the result; every other value leaves it as it was.
		if (num == 0)
		{
			// 中断をする
			this.SetResultId(MenuTitleResumeQuest.Result.Cancel);
		}
	}

	/// <summary>
	/// Writes the outcome into success. It first gets a GPS fix through the retry dialog and stops
	/// there if that fails. Otherwise it sets success to whether the fix lies within
	/// MapSizeMeter·√2/2 of the cache's BaseLocation.
	/// </summary>
	IEnumerator WaitUntilCheckDistance(MapMultiLocalCacheData cacheData, Ref<bool> success)
	{
		// 位置情報確認リトライダイアログ対象取得
		Ref<Location> location = new Ref<Location>();
		yield return Geometry.WaitForGetGpsWithDialog(
			10,
			location,
			success,
			"RetryDiagBtnText",
			"BackTitleDiagBtnText",
			-1);
		// On GPS failure, success keeps the value the GPS wait wrote.
		if (!(bool)success)
		{
			yield break;
		}
		// Tolerance is half the map's diagonal. For example, MapSizeMeter 1000 gives about 707.1
		// m, and the fix must be strictly closer than that.
		MapParameterMasterData mapParam = MapParameterMasterData.Load();

		// マップサイズから許容距離を計算する
		float dist = mapParam.MapSizeMeter * (Mathf.Sqrt(2) / 2);

		// 位置情報確認
		// キャッシュの時の初期座標からの距離のみを見る
		bool cachedDist = (location.V.DistanceToLocation(cacheData.BaseLocation.ToLocation()).magnitude <
			dist);

		RefEx.Set(success, cachedDist);
	}
}



/// <summary>
/// クエスト中断ルーチン全般
/// </summary>
public class MenuTitleResumeQuest
{
	/// <summary>
	/// 再開処理の結果
	/// </summary>
	public enum Result
	{
		/// <summary>なにも処理してない</summary>
		None,
		/// <summary>再開処理できた</summary>
		Complete,
		/// <summary>再開処理せず、中断処理をした</summary>
		Cancel,
	};


	/// <summary>
	/// クエストの汎用的なマスタデータ
	/// </summary>
	private QuestMasterData masterData_;

	/// <summary>
	/// 結果
	/// </summary>
	private Result resultId_;

	/// <summary>
	/// Both handlers are created once in the constructor. Setup reconfigures them for each paused
	/// quest.
	/// </summary>
	private MenuTitleResumeSingleQuest single_;
	private MenuTitleResumeMultiQuest multi_;

	public Result ResultId
	{
		get { return this.resultId_; }
	}

	public MenuTitleResumeQuest()
	{
		this.masterData_ = null;
		this.resultId_ = Result.None;
		this.single_ = new MenuTitleResumeSingleQuest();
		this.multi_ = new MenuTitleResumeMultiQuest();
	}

	/// <summary>
	/// A valid id loads master data and hands it to both handlers. An invalid id clears
	/// masterData_, so the handlers keep whatever Setup gave them before.
	/// </summary>
	public void Setup(int pausedQuestId, GameObject parentObject, float moveDist4Giveup)
	{
		if (UniqueMasterData.IsValidId(pausedQuestId))
		{
			this.masterData_ = QuestMasterData.Load(pausedQuestId);
			single_.Setup(this.masterData_, moveDist4Giveup);
			multi_.Setup(this.masterData_, parentObject);
		}
		else
		{
			this.masterData_ = null;
		}
		this.resultId_ = Result.None;
	}


	/// <summary>
	/// 再開する
	/// </summary>
	public IEnumerator ResumeQuestCoroutine()
	{
		// Chooses one path. A silent retire when retire is true. Immediate Complete when there is
		// no handler. Otherwise the handler's own ProcCoroutine, whose ResultId is copied.
		bool retire;
		var resume = GetResumeQuest(out retire);
		if (retire)
		{
			Ref<Result> result = new Ref<Result>();
			yield return WaitForSlientRetire(result);
			this.resultId_ = (Result)result;
		}
		else if (resume == null)
		{
			// 無い場合は再開処理なしなので終了
			yield return null;
			// Waits one frame, then reports Complete because there is nothing to resume.
			this.resultId_ = Result.Complete;
		}
		else
		{
			yield return resume.ProcCoroutine();
			this.resultId_ = resume.ResultId;
		}
	}

	// サインイン前の再開確認でちょっと小芝居を挟むのがうざいので・・・
	private IEnumerator WaitForSlientRetire(Ref<Result> result)
	{
		// Presets Cancel so every early exit reports Cancel. Complete is set only after the server
		// retire, deletion of local quest data and clearing of sally flags.
		result.Set(Result.Cancel);
		if (this.masterData_ == null)
		{
			yield break;
		}
		// クエストリタイアリクエスト
		var request = new Web.RequestQuestRetire(){quest_id = this.masterData_.id_};
		// Unlike the multiplayer retire, no error-follow option is passed here.
		var webOperator = new QuestWebOperator<Web.ResponseQuestRetire>((WebOperator.RequestMessage)request);
		yield return webOperator;
		if (webOperator.Error)
		{
			yield break;
		}
		SaveLoadUtility.DeleteByLocalQuestData();

		int curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
		PartyData partyData = Singleton<LoadUserData>.Instance.Data.PartyList[curPartyIndex];
		foreach (MenuCharacterData character in partyData.YaorozuList.WhereOrEmpty(x => x != null))
		{
			character.InSally = false;
		}
		
		result.Set(Result.Complete);
	}

	// 再開クエストデータ返却
	private MenuTitleResumeBaseQuest GetResumeQuest(out bool needRetireRequest)
	{
		// 最後のクエストでやったものをする
		QuestLargeType id = this.masterData_.N(QuestLargeType.None,
			m => QuestType2LargeType(m.type_, Singleton<LocalSaveData.Body>.Instance.LastQuestLargeType));
		// A retire request is needed only when master data exists but its type resolves to None.
		// Other values without a handler return null with no retire.
		needRetireRequest = id == QuestLargeType.None && this.masterData_ != null;
		switch (id)
		{
			case QuestLargeType.Single:
				return this.single_;
			case QuestLargeType.Multi:
				return this.multi_;
		}
		return null;
	}


	/// <summary>
	/// Uses the quest type's large type unless that is None, in which case it falls back to the
	/// last saved large type. For example, None with a saved Multi gives Multi.
	/// </summary>
	private static QuestLargeType QuestType2LargeType(
		QuestType type,
		// free -> none -> return me
		QuestLargeType lastLargeType)
	{
		QuestLargeType ret = type.ToLargetType();
		return ret != QuestLargeType.None ? ret : lastLargeType;
	}
}


/// <summary>
/// シングル中断の処理
/// </summary>
public class MenuTitleResumeSingleQuest : MenuTitleResumeBaseQuest
{
	/// <summary>
	/// クエストのマスタデータ
	/// </summary>
	private QuestMasterData masterData_;

	/// <summary>
	/// 中断時の移動距離
	/// </summary>
	private float moveMeter_;


	/// <summary>
	/// Stores the master data and the distance later sent with the give-up request, and resets the
	/// result.
	/// </summary>
	public void Setup(QuestMasterData masterData, float moveDist4Giveup)
	{
		this.masterData_ = masterData;
		this.moveMeter_ = moveDist4Giveup;
		this.SetResultId(MenuTitleResumeQuest.Result.None);
	}

	public MenuTitleResumeSingleQuest()
	{
		this.masterData_ = null;
		this.moveMeter_ = 0.0f;
	}


	/// <summary>
	/// クエストの中断を処理をする
	/// </summary>
	public override IEnumerator ProcCoroutine()
	{
		// Tutorial quests resume with no dialog. Otherwise the user is asked to resume. If that
		// does not set Complete, the retire confirmation follows. If the result is still None
		// after that, OperateGiveupQuest runs.
		this.SetResultId(MenuTitleResumeQuest.Result.None);
		if (this.masterData_.IsTutorial)
		{
			// Passes 1, the value ResumeQuestCallback treats as resume.
			ResumeQuestCallback(1);
		}
		else
		{
			// 再開するかどうか
			yield return MenuCommonDialog.ConfirmRestoreQuest(this.masterData_.name_,
				ResumeQuestCallback);
			if (this.ResultId != MenuTitleResumeQuest.Result.Complete)
			{
				// 中断をするかどうか
				string textId = masterData_.type_ == QuestType.Free ? "MenuDialogDestroyFreeMap" : "MenuDialogDestroyQuest";
				yield return MenuCommonDialog.ConfirmRetireQuest(
					MixedTextMasterData.GetValue(textId),
					DestroyQuestCallback);
				
			}

			// None here means neither callback changed the result, so the quest is given up.
			// Cancel from DestroyQuestCallback skips the give-up.
			if (this.ResultId == MenuTitleResumeQuest.Result.None)
			{
				// 中断をする
				yield return OperateGiveupQuest();
			}
		}
	}

	/// <summary>
	/// クエストを再開するかどうかのコールバック処理
	/// </summary>
	/// <param name="num">ユーザ選択結果</param>
	private void ResumeQuestCallback(int num)
	{
		// 再開する
		if (num == 1)
		{
			// 出撃画面へのパラメータ作成
			MenuSallyParam.BaseSelect param = null;
			// Non-free quests use QuestSelect and free maps use FreeMapSelect.
			if (this.masterData_.type_ != QuestType.Free)
			{
				param = new MenuSallyParam.QuestSelect();
			}
			else
			{
				param = new MenuSallyParam.FreeMapSelect();
			}
			param.MasterData = this.masterData_;
			// 中断から再開
			param.IsSuspend = true;
			MenuSceneDeliverParam.Create(MenuManager.Scene.Sally, param);
			this.SetResultId(MenuTitleResumeQuest.Result.Complete);
		}
	}

	/// <summary>
	/// クエストを破棄するかどうかのコールバック処理
	/// </summary>
	/// <param name="num">ユーザ選択結果</param>
	private void DestroyQuestCallback(int num)
	{
		// 0 sets Cancel; any other answer leaves the result None, which leads to the give-up
		// request.
		if (num == 0)
		{
			this.SetResultId(MenuTitleResumeQuest.Result.Cancel);
			return;
		}
	}

	/// <summary>
	/// クエストの中断処理を実行
	/// </summary>
	private IEnumerator OperateGiveupQuest()
	{
		// 中断処理
		var webOp = new MenuWebUtility<Web.RequestQuestGiveUpResume, Web.ResponseQuestGiveUpResume>();
		// クエスト中断リクエスト
		var request = new Web.RequestQuestGiveUpResume(){
				quest_id = this.masterData_.id_,
				move_distance = this.moveMeter_};
		// Complete clears masterData_, deletes the single-player local cache and clears sally
		// flags. Error sets Cancel. Any other result leaves None.
		yield return webOp.ExecuteCoroutine(request);
		switch (webOp.Result)
		{
			case MenuWebUtility<Web.RequestQuestGiveUpResume, Web.ResponseQuestGiveUpResume>.ResultId.Complete:
			{
				// マスタ情報をクリア
				this.masterData_ = null;
				// クエストのローカルキャッシュを消す
				SaveLoadUtility.DeleteByLocal<MapLocalCacheData>(null, SaveLoadFormat.Json);
				int curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
				PartyData partyData = Singleton<LoadUserData>.Instance.Data.PartyList[curPartyIndex];
				
				// 登録されている八百万全てに出撃中フラグを解除
				foreach (var character in partyData.YaorozuList)
				{
					if (character == null)
					{
						continue;
					}
					character.InSally = false;
				}
				this.SetResultId(MenuTitleResumeQuest.Result.Complete);
			}break;
			case MenuWebUtility<Web.RequestQuestGiveUpResume, Web.ResponseQuestGiveUpResume>.ResultId.Error:
			{
				this.SetResultId(MenuTitleResumeQuest.Result.Cancel);
			}break;
		}
	}
}



/// <summary>
/// Turns a notice dialog into an agree/deny dialog. It clones the footer's single LayoutItem: the
/// original's BtnCancel means deny and the clone's button, renamed BtnOk, means agree. The Find
/// paths must match the prefab hierarchy, or the .gameObject and GetComponent calls throw.
/// </summary>
public class MenuTitleTermsOfServiceDialog : MenuNoticeDialog
{
	public enum Select
	{
		None,
		/// <summary> 同意した </summary>
		Agreed,
		/// <summary> 同意しなかった </summary>
		Denied,
	}


	private Select selectId_;


	public Select SelectId
	{
		get { return selectId_; }
	}


	public MenuTitleTermsOfServiceDialog(Transform parent, Transform viewPos) : base(parent, viewPos)
	{
		Transform root = object_.transform;

		// フッター領域のレイアウトアイテムを複製
		GameObject uiLayoutItem = root.Find("Dialog/FooterSpace/BtnSpace/LayoutItem").gameObject;
		GameObject uiLayoutItemAdd = GameObject.Instantiate(uiLayoutItem, root.Find("Dialog/FooterSpace/BtnSpace"));
		// 親から見て左のアイテムに同意しないボタンの「キャンセルボタン」を配置
		uiLayoutItem.name = "LayoutItem0";
		uiLayoutItemAdd.name = "LayoutItem1";
		GameObject uiBtnCancel = uiLayoutItem.transform.Find("BtnCancel").gameObject;
		GameObject uiBtnCancelToOk = uiLayoutItemAdd.transform.Find("BtnCancel").gameObject;
		uiBtnCancelToOk.name = "BtnOk";

		// 操作するボタン関連の参照を集める
		selectId_ = Select.None;
		Button hButtonCancel = uiBtnCancel.GetComponent<Button>();
		Button hButtonOk = uiBtnCancelToOk.GetComponent<Button>();
		// The listeners only write selectId_, which Execute polls.
		hButtonCancel.onClick.AddListener(() => selectId_ = Select.Denied);
		hButtonOk.onClick.AddListener(() => selectId_ = Select.Agreed);
		TextMeshProUGUI hTextCancel = hButtonCancel.transform.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI hTextOk = hButtonOk.transform.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
		hTextCancel.text = "同意しない";
		hTextOk.text = "同意する";

		// リンクのテキストを変更
		TextMeshProUGUI hText = root.Find("ContentSpace/ScrollView/Viewport/Layout/Link0/BtnLink/Normal/Text").GetComponent<TextMeshProUGUI>();
		hText.text = "利用規約";

		// ダイアログの高さを変更
		RectTransform rectTransform = root as RectTransform;
		// Keeps the width and fixes the height at 550.
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 550.0f);
	}


	/// <summary>
	/// Resetting the selection lets a reused dialog wait for a fresh click instead of finishing on
	/// the previous choice.
	/// </summary>
	public IEnumerator Execute(MenuNoticeParameter info)
	{
		Setup(info);
		Transform root = object_.transform;

		// 選択状態を初期化
		selectId_ = Select.None;

		// 不要な表示を非表示にする
		Transform dateRoot = root.Find("UpdatetInfo");
		dateRoot.gameObject.SetActive(false);
		Transform categoryRoot = root.Find("InformationIcon");
		categoryRoot.gameObject.SetActive(false);

		yield return new WaitUntil(() => selectId_ != Select.None);
	}
}


/// <summary>
/// タッチを受け止めるタップガード
/// </summary>
[RequireComponent(typeof(Image), typeof(Button))]
public class WeakTapguard : TapguardBehaviour
{
	/// <summary>
	/// Imageのキャッシュ
	/// </summary>
	private CachedComponentFinder<Image> cachedImage_ = new CachedComponentFinder<Image>();

	/// <summary>
	/// Buttonのキャッシュ
	/// </summary>
	private CachedComponentFinder<Button> cachedButton_ = new CachedComponentFinder<Button>();

	/// <summary>
	/// イメージの色
	/// </summary>
	[SerializeField]
	private Color imageColor_ = new Color(0, 0, 0, 100);

	/// <summary>
	/// 表示かどうか
	/// </summary>
	public override bool Visible
	{
		get
		{
			// Visibility is read from the Button alone; the setter toggles Image and Button
			// together so they stay in step.
			return CachedButton.enabled;
		}
		set
		{
			CachedImage.enabled = value;
			CachedButton.enabled = value;
		}
	}

	/// <summary>
	/// キャッシュされた「UnityEngine.UI.Image型インスタンス」
	/// </summary>
	private Image CachedImage
	{
		// Resolves the Image through the finder against this object's own transform.
		get { return this.cachedImage_.GetComponent(this.transform); }
	}

	/// <summary>
	/// キャッシュされた「UnityEngine.UI.Button型インスタンス」
	/// </summary>
	private Button CachedButton
	{
		get { return this.cachedButton_.GetComponent(this.transform); }
	}

	/// <summary>
	/// イベント取得(UnityEvent型)
	/// </summary>
	public Button.ButtonClickedEvent OnClick
	{
		// Exposes the button's event so callers can add listeners next to the SubRequest call
		// registered in Awake.
		get { return this.CachedButton.onClick; }
	}


	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		// TapguardBehaviourのAwakeを呼ぶ
		base.Awake();

		// 色更新
		this.CachedImage.color = this.imageColor_;

		// アクションのラムダ登録
		this.CachedButton.onClick.AddListener(() =>
		{
			// Every click forwards to SubRequest from the base class.
			SubRequest();
		});
		// トランジション(エフェクトの種類)無し
		this.CachedButton.transition = Selectable.Transition.None;
	}
}

/// <summary>
/// コルーチン実行コンポーネント
/// </summary>
public class MenuCoroutineComponent : MonoBehaviour
{
	/// <summary>
	/// 実行したいコルーチンの実態
	/// </summary>
	private IMenuCoroutine func_;


	/// <summary>
	/// Start処理
	/// </summary>
	void Start()
	{
		// 開始
		StartCoroutine(ProcCoroutine());
	}


	/// <summary>
	/// 破棄時処理
	/// </summary>
	void OnDestroy()
	{
		// 実行中のコルーチンを全部止める
		StopAllCoroutines();
	}


	/// <summary>
	/// コルーチンを設定
	/// </summary>
	/// <param name="func">実行可能クラス</param>
	public void SetCoroutine(IMenuCoroutine func)
	{
		// Must be set before Start, which reads func_ once. With null, the coroutine ends and the
		// component is not destroyed.
		this.func_ = func;
	}



	/// <summary>
	/// コルーチン本体
	/// </summary>
	private IEnumerator ProcCoroutine()
	{
		if (this.func_ == null)
		{
			// No Destroy happens on this path, so the component stays attached.
			yield break;
		}
		// 処理実行
		yield return this.func_.Execute();
		// 自分を破棄
		Destroy(this);
	}
}




/// <summary>
/// コルーチン実行クラス
/// </summary>
public class MenuCoroutineFunc : IMenuCoroutine
{

	/// <summary>
	/// コルーチンの匿名デリゲート
	/// </summary>
	public delegate IEnumerator DelegateFunc();


	/// <summary>
	/// コルーチンの匿名デリゲートインスタンス
	/// </summary>
	private DelegateFunc func_;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="func">匿名を持つ</param>
	public MenuCoroutineFunc(DelegateFunc func)
	{
		this.func_ = func;
	}

	/// <summary>
	/// コルーチンの実行
	/// </summary>
	public IEnumerator Execute()
	{
		// Yielding the delegate's IEnumerator makes Unity run it as a nested coroutine and resume
		// only after it finishes.
		yield return this.func_();
	}
}


/// <summary>
/// 実行クラス
/// T: 1つ目のパラメータの型
/// </summary>
public class MenuCoroutineFunc<T> : IMenuCoroutine
{
	/// <summary>
	/// コルーチンの匿名デリゲート型（メソッド情報1つ持った）
	/// </summary>
	public delegate IEnumerator DelegateFunc(T a);

	/// <summary>
	/// 最初のパラメータ
	/// </summary>
	private T arg_;

	/// <summary>
	/// コルーチンの匿名デリゲートインスタンス（メソッド情報1つ持った）
	/// </summary>
	private DelegateFunc func_;

	/// <summary>
	/// 実行
	/// </summary>
	/// <param name="func">引数情報</param>
	/// <param name="arg">最初のパラメータ</param>
	public MenuCoroutineFunc(DelegateFunc func, T arg)
	{ this.func_ = func; this.arg_ = arg; }

	/// <summary>
	/// コルーチンの実行
	/// </summary>
	public IEnumerator Execute()
	{
		// The argument is captured at construction and passed unchanged on each Execute.
		yield return this.func_(this.arg_);
	}
}


/// <summary>
/// 実行クラス
/// </summary>
public class MenuCoroutineFunc<T1, T2> : IMenuCoroutine
{
	public delegate IEnumerator DelegateFunc(T1 a1, T2 a2);

	private T1 arg1_;
	private T2 arg2_;
	private DelegateFunc func_;

	public MenuCoroutineFunc(DelegateFunc func, T1 arg1, T2 arg2)
	{ this.func_ = func; this.arg1_ = arg1; this.arg2_ = arg2; }

	/// <summary>
	/// コルーチンの実行
	/// </summary>
	public IEnumerator Execute()
	{
		yield return this.func_(this.arg1_, this.arg2_);
	}
}


/// <summary>
/// 実行クラス
/// </summary>
public class MenuCoroutineFunc<T1, T2, T3> : IMenuCoroutine
{

	/// <summary>
	/// 匿名デリゲート
	/// </summary>
	public delegate IEnumerator DelegateFunc(T1 a1, T2 a2, T3 a3);


	/// <summary>
	/// 最初のパラメータ
	/// </summary>
	private T1 arg1_;
	/// <summary>
	/// 2つ目のパラメータ
	/// </summary>
	private T2 arg2_;
	/// <summary>
	/// 3つ目のパラメータ
	/// </summary>
	private T3 arg3_;

	/// <summary>
	/// 匿名デリゲート型
	/// </summary>
	private DelegateFunc func_;


	/// <summary>
	/// 実行
	/// </summary>
	/// <param name="func">匿名デリゲート</param>
	/// <param name="arg1">最初</param>
	/// <param name="arg2">2つ目</param>
	/// <param name="arg3">3つ目</param>
	public MenuCoroutineFunc(DelegateFunc func, T1 arg1, T2 arg2, T3 arg3)
	{
		this.func_ = func;
		this.arg1_ = arg1;
		this.arg2_ = arg2;
		this.arg3_ = arg3;
	}


	/// <summary>
	/// コルーチンの実行
	/// </summary>
	public IEnumerator Execute()
	{
		yield return this.func_(this.arg1_, this.arg2_, this.arg3_);
	}

}

/// <summary>
/// コルーチンでデータごとにコールバック処理を呼ぶ
/// </summary>
public class MenuListCoroutineAction<T>
{
	/// <summary>
	/// コルーチン実行用ゲームオブジェクト
	/// </summary>
	private GameObject object_;

	/// <summary>
	/// コールバック処理
	/// </summary>
	private Action<T> action_;

	/// <summary>
	/// データリスト
	/// </summary>
	private List<T> list_;


	/// <summary>
	/// 終了チェック
	/// </summary>
	public bool IsFinish
	{
		// False from construction until ProcCoroutine has processed every item and destroyed the
		// host object.
		get { return this.object_ == null; }
	}



	/// <summary>
	/// データ追加
	/// </summary>
	public void AddData(T data)
	{
		// Add all data before Proc. Adding while ProcCoroutine enumerates list_ makes the next
		// foreach step throw InvalidOperationException.
		list_.Add(data);
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public MenuListCoroutineAction(Transform parent, Action<T> action)
	{
		this.action_ = action;
		this.list_ = new List<T>();

		// Host object created under parent; it carries the MenuCoroutineComponent and marks
		// completion when it is destroyed.
		this.object_ = new GameObject("ListCoroutineAction");
		this.object_.transform.SetParent(parent);
	}


	/// <summary>
	/// コルーチンの実行
	/// </summary>
	public void Proc()
	{
		// The component's Start launches ProcCoroutine, so processing begins on a later frame, not
		// inside Proc.
		MenuCoroutineComponent component = object_.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc(ProcCoroutine));
	}


	/// <summary>
	/// コルーチンの実態
	/// </summary>
	IEnumerator ProcCoroutine()
	{
		// Runs one item per frame. With 3 items the action runs on three consecutive frames, and
		// the host is destroyed on the frame after the third.
		foreach(var data in this.list_)
		{
			this.action_(data);
			yield return null;
		}
		UnityEngine.Object.Destroy(this.object_);
		this.object_ = null;
	}
}


/// <summary>
/// コルーチンでデータごとにコールバック処理を呼ぶ（配列版）
/// </summary>
public class MenuListCoroutineActionArray<T>
{
	/// <summary>
	/// 対象データ配列
	/// </summary>
	MenuListCoroutineAction<T>[] actionArray_;

	/// <summary>
	/// 処理中のインデックス
	/// </summary>
	int index_;


	/// <summary>
	/// 対象データ配列
	/// </summary>
	public MenuListCoroutineAction<T>[] ArrayData
	{
		get { return this.actionArray_; }
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public MenuListCoroutineActionArray(Transform parent, Action<T> action, int arraySize)
	{
		// arraySize must be at least 1. With 0, AddData indexes an empty array and throws.
		this.actionArray_ = new MenuListCoroutineAction<T>[arraySize];
		for (int i = 0; i < arraySize; i++)
		{
			this.actionArray_[i] = new MenuListCoroutineAction<T>(parent, action);
		}
		this.index_ = 0;
	}


	/// <summary>
	/// データ追加
	/// </summary>
	public void AddData(T data)
	{
		this.actionArray_[index_].AddData(data);
		// Round-robin distribution. With 3 lists, adding a, b, c, d gives [a, d], [b], [c].
		index_ = (index_ + 1) % this.actionArray_.Length;
	}


	/// <summary>
	/// コルーチンの実行
	/// </summary>
	public void Proc()
	{
		foreach (var action in this.actionArray_)
		{
			// All lists start together, so each frame handles up to one item per list.
			action.Proc();
		}
	}


	/// <summary>
	/// 終了待ち
	/// </summary>
	public IEnumerator WaitUntilFinish()
	{
		// Waits on each list in turn, so the total wait lasts as long as the slowest list.
		foreach (var action in this.actionArray_)
		{
			if (action.IsFinish == false)
			{
				yield return new WaitUntil(() => action.IsFinish);
			}
		}
	}
}
