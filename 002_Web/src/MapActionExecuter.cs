/*
 * Plays map actions one run at a time as coroutines on a singleton behaviour, with static helpers
 * that forward to the instance only when it exists. A run takes the input lock, plays the given
 * action if any, then drains the queue of mission actions, and releases the lock and publishes an
 * ExecuteInfo when it ends. After each step the remaining queue and the execution history are
 * written to the map cache, which lets WaitForPlayRestoreAction rebuild the queue and resume a
 * run. Start watches map movability and starts queued mission actions whenever the map becomes
 * movable again.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary> アクションの実行及び非同期通信を管理 </summary>
public class MapActionExecuter : SingletonBehaviour<MapActionExecuter> {

	/// <summary>
	/// Record of one run: the action point id, which stays -1 until a point action finishes, and
	/// the ids of mission actions that finished, saved as execution history after each step.
	/// </summary>
	[Serializable]
	public class ExecuteInfo {
		[SerializeField] private int					apUniqId_		= -1;
		[SerializeField] private List<int>				misionIds_		= new List<int>();

		public int ApUniqId { get { return apUniqId_; } set { apUniqId_ = value; } }
		public bool IsRestoreAction { get; set; }
		public List<int> MissionIds{ get { return misionIds_; } }
	}

	/// <summary>
	/// Emits once per run, after the lock is released and the cached history is cleared.
	/// </summary>
	private Subject<ExecuteInfo>	onActionFinished_	= new Subject<ExecuteInfo>();
	/// <summary>
	/// Mission actions waiting to play; a run plays them after its point action, or on their own
	/// when the action is null.
	/// </summary>
	private Queue<MissionMapAction> missionActionQueue_	= new Queue<MissionMapAction>();


	/// <summary> アクションを再生中？ </summary>
	public static bool UnderActing { get { return IsValid && Instance.IsRunning; } }

	/// <summary> ミッションアクションの順次実行開始 </summary>
	public static void PlayMissionActionCoroutineOrSkip() {
		if( IsValid ) { Instance.PlayMissionActionCoroutine(); }
	}

	/// <summary> ミッションアクションを実行キューに登録 </summary>
	public static void EnqueueMissionActionOrSkip( IEnumerable<MissionData> missions ) {
		if( IsValid ) { Instance.EnqueueMissionAction( missions ); }
	}

	/// <summary> アクション実行開始 </summary>
	public static void PlayActionOrSkip( MapAction action ) {
		if( IsValid ) { Instance.PlayActionIfNotRunning( action ); }
	}


	private bool cachedIsRunning_;
	/// <summary>
	/// Running while either the flag is set or a current action is held; SetMutexLock(false, null)
	/// clears both.
	/// </summary>
	private bool IsRunning { get { return ( cachedIsRunning_ || runningAction_ != null ); } set { cachedIsRunning_ = value; } }

	private MapAction runningAction_;
	public MapAction RunningAction { get { return runningAction_; } }


	/// <summary>
	/// WaitForPlayAction pairs each locking call with an unlocking call in its finally block, so
	/// tap guard add and sub requests stay balanced and the game state returns to Move.
	/// </summary>
	private void SetMutexLock( bool mutexEnable, MapAction action ) {
		IsRunning = mutexEnable;
		runningAction_ = action;

		var gameState = IsRunning ? MapGameState.Action : MapGameState.Move;

		MapBody.GameState = gameState;

		// The tap guard may be null when scenario objects are gone; the request is skipped then.
		if( IsRunning ) { CachedTapguard?.AddRequest(); }
		else { CachedTapguard?.SubRequest(); }

		SingletonBehaviour<MapHud>.Instance.SetFooterTouchEnable( !IsRunning );
	}

	private Tapguard CachedTapguard {
		get { return MapScenarioObjects.IsValid ? MapScenarioObjects.Instance.TapGuard : null; }
	}


	public IObservable<ExecuteInfo> OnActionFinishedAsObservable() {
		return onActionFinished_.AsObservable();
	}


	private MapData MapData {
		get { return MapBody.Available && MapBody.Instance.MapData != null ? MapBody.Instance.MapData : null; }
	}


	/// <summary>
	/// Each frame reads IsMovable, treating a missing map as false; DistinctUntilChanged plus Where
	/// fire only on a false-to-true change, so queued mission actions start once each time the map
	/// becomes movable.
	/// </summary>
	private void Start() {
		this.UpdateAsObservable()
			.Select( _ => this.MapData?.IsMovable ?? false )
			.DistinctUntilChanged()
			.Where( enable => enable )
			.Subscribe( _ => PlayMissionActionCoroutine() );
	}

	/// <summary>
	/// A null action still counts as something to play when mission actions are queued.
	/// </summary>
	private bool ExistAction( MapAction action ) {
		return action != null || missionActionQueue_.Any();
	}

	public void PlayActionIfNotRunning( MapAction action ) {
		// With a null action and a non-empty queue, only the queued mission actions play.
		if( IsRunning || !MapBody.IsMovable || !ExistAction( action ) ) { return; }

		StartCoroutine( WaitForPlayAction( action ) );
	}

	public IEnumerator WaitForPlayStartActionOrSkip( MapAction action ) {
		// Unlike PlayActionIfNotRunning this does not check MapBody.IsMovable, and the caller can
		// yield on it until the run ends.
		if( ExistAction( action ) && !IsRunning ) { yield return StartCoroutine( WaitForPlayAction( action ) ); }
	}

	/// <summary>
	/// Rebuilds a run from the cache: the action point's action with its Lua state, the shown
	/// background, character, picture and weather, then a fresh queue holding the cached mission
	/// action first and the missions queued on Lua after it.
	/// </summary>
	public IEnumerator WaitForPlayRestoreAction( MapActionCacheData cache ) {
		if( cache == null ) { yield break; }

		MapAction action = null;
		if( cache.ApAction.IsValid ) {
			var ap = SingletonBehaviour<ActionPointManager>.Instance.GetActionPointOrCreate( cache.ApAction.PlayingActionPointId );
			// If the action point cannot be found the action stays null and only the queue plays,
			// although the screen state is still restored.
			if( ap != null ) {
				action = ap.ActionData;
				action.Restore( cache.ApAction.Lua );
			}

			RestoreLuaPerformance( cache.ApAction.Lua );
		}

		// Cleared so that restored entries do not follow stale ones.
		missionActionQueue_.Clear();

		if( cache.MissionAction.IsValid ) {
			missionActionQueue_.Enqueue( cache.MissionAction.CreateAction() );

			RestoreLuaPerformance( cache.MissionAction.Lua );
		}


		var onLuaIds = ( cache.MissionIdsOnLuaQueue ?? Enumerable.Empty<int>() )
			.Select( MissionMasterData.Load )
			.Where( x => x != null );
		foreach( var mmd in onLuaIds ) {
			var ma = MissionMapAction.Load( mmd );
			if( ma != null ) { missionActionQueue_.Enqueue( ma ); }
		}

		// Passing a non-null history marks the run as a restore, so the tap location is kept and
		// the ids already recorded stay in the history.
		var history = cache.ExecuteHistory ?? new ExecuteInfo();
		history.IsRestoreAction = true;

		yield return StartCoroutine( WaitForPlayAction( action, history ) );
	}


	private void RestoreLuaPerformance( ActionLuaCacheData lua ) {
		if( lua == null ) { return; }

		var maps = MapScenarioObjects.Instance;

		maps.ShowBackGround( lua.BgName );
		maps.ShowChara( lua.CharaId, MapTransition.None, 1f, Vector2.zero, MapCharaAttachEffectType.None, 1f );
		maps.ShowPicture( lua.PictureName, MapTransition.None, 1f, Vector2.zero, 1f );

		// A weather value of zero leaves the weather unchanged.
		if( lua.Weather != 0 ) {
			maps.ShowWeather( (MapWeather)lua.Weather );
		}
	}

	private void PlayMissionActionCoroutine() {
		// A null action plays only the queue, and nothing starts while a run is active or the map
		// cannot move.
		if( missionActionQueue_.Count > 0 ) { PlayActionOrSkip( null ); }
	}


	private void EnqueueMissionAction( IEnumerable<MissionData> missions ) {
		// Only missions with a non-empty clear Lua file name are queued; when none have one,
		// neither the queue nor the cache changes.
		if( missions.SelfOrEmpty().Where( x => x.MasterData.ClearLuaFileName.Length > 0 ).IsNullOrEmpty() ) { return; }

		foreach( var mm in missions.Where( x => x.MasterData.ClearLuaFileName.Length > 0 ) ) {
			missionActionQueue_.Enqueue( MissionMapAction.Load( mm.MasterData ) );
		}

		// The cache receives the ids of the whole queue, including entries queued earlier.
		MapBody.Instance.Cache.SetMissionActionQueue( missionActionQueue_.Select( x => x.MissionId ) );
	}

	public void ExecuteCoroutine( IEnumerator coroutine ) {
		StartCoroutine( coroutine );
	}

	/// <summary>
	/// Called after every single action in WaitForPlayActionImpl, not just once per run.
	/// </summary>
	public void OnActionFinished() {
		MapBody.CheckGameOverOrSkip();
	}


	private IEnumerator WaitForPlayAction( MapAction action, ExecuteInfo restoreExecuteInfo = null ) {
		// The inner coroutine passes its ExecuteInfo back through Ref, since an iterator cannot
		// have out parameters.
		var executeInfo = new Ref<ExecuteInfo>( restoreExecuteInfo );

		SetMutexLock( true, action );
		// The lock is released whether the inner run completes or stops early.
		try {
			yield return WaitForPlayAction( action, executeInfo );
		}
		finally {
			SetMutexLock( false, null );
		}

		MapBody.GetCache().SetActionExecuteHistory( null );
		// If the inner run stopped early (no room connection or a failed lock) Set was never
		// called, so this publishes the restore info passed in, or null for a fresh run.
		onActionFinished_.OnNext( executeInfo.Get() );
	}

	private IEnumerator WaitForPlayAction( MapAction action, Ref<ExecuteInfo> executed ) {
		// Without a room connection nothing plays and the queue is kept for a later run.
		if( MapBody.IsMultiQuest && !MapMultiController.IsConnectInRoom ) { yield break; }
		// Exclusive actions need a lock from the multi controller first; on refusal an error
		// dialog is shown and nothing plays. A null action is never exclusive.
		if( MapBody.IsMultiConnect && action.IsExclusiveAction() ) {
			var isLockResult = false;
			yield return MapBody.GetMultiController().SendLockAction( action.LocalVariableUniqId, r => isLockResult = r.IsSuccess() );

			if( !isLockResult ) {
				yield return TopDialogManager.Instance.ShowOkWithId( "UnknownErrorDiagTitle", "MultiErrorActionAlready" );
				yield break;
			}
		}

		var executeInfo	= executed.Get() ?? new ExecuteInfo();
		// A run counts as a restore exactly when history was passed in.
		var isRestoreAction = ( executed.Get() != null );

		if( action != null ) {
			yield return WaitForPlayActionImpl( action, isRestoreAction );
			executeInfo.ApUniqId = action.ActionPointUniqueId;
			// History is saved after each step so a resume knows which parts already ran.
			MapBody.GetCache().SetActionExecuteHistory( executeInfo );
		}

		while( missionActionQueue_.Count > 0 ) {
			var missionAction = missionActionQueue_.Dequeue();

			// The cached queue is updated before the dequeued action plays, so it lists only
			// actions that have not started.
			MapBody.GetCache().SetMissionActionQueue( missionActionQueue_.Select( x => x.MissionId ) );

			yield return WaitForPlayActionImpl( missionAction, isRestoreAction );
			executeInfo.MissionIds.Add( missionAction.MissionId );
			MapBody.GetCache().SetActionExecuteHistory( executeInfo );
		}

		// The unlock is sent on every completed run while connected, even when no lock was taken.
		if( MapBody.IsMultiConnect ) {
			MapBody.GetMultiController().SendUnLockAction();
		}

		executed.Set( executeInfo );
	}


	/// <summary>
	/// Per action: records the tap location only for fresh runs, marks the action started in the
	/// cache, sends tutorial telemetry, plays the action, checks for game over, then updates
	/// missions and the header. The cache action is ended only when the last web request did not
	/// fail.
	/// </summary>
	private IEnumerator WaitForPlayActionImpl( MapAction action, bool isRestoreAction ) {
		if( MapBody.Available ) {
			if( !isRestoreAction ) {
				MapBody.Instance.Cache.SetApTapLocation( MapField.GetLastLocation() );
			}
			MapBody.Instance.Cache.StartAction();
		}

		if( action.MasterData != null ) {
			MapTutorialManager.SendActionStartTelemetryIfTutorialQuest( action.MasterData.Type );
		}

		yield return action.Play();
		OnActionFinished();

		if( MapBody.Available ) {
			MapBody.Instance.GameData.UpdateMission( true );
			SingletonBehaviour<MapHud>.Instance.ShowHeader();

			if( !MapBody.Instance.MapData.PrevWebRequestError ) {
				MapBody.Instance.Cache.EndAction();
			}
		}
	}
}
