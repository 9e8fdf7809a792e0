/*
 * Routes quest action web requests during multiplayer. Each request first runs ActionCheck, which
 * shows a dialog and sets LastRequestError when the quest is cleared or the action point is
 * finished. For shared action points the request goes to the host through the multi controller,
 * and the caller waits until the matching Response property is filled; otherwise the base
 * single-player request runs. On the host side, requests from other players are stored in one list
 * per kind by the AddRequest methods, and the endless RequestUpdate loop sends each one, replies
 * to the sender and solves the action point. A host change, a missing host or a closed disconnect
 * dialog ends the wait with an error.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using AlneTec;
using System.Linq;
using UnityEngine;
using UniRx;

public class MapActionMultiWebRequester : MapActionWebRequester {
	/// <summary>
	/// One pending request from another player, holding the action point and the sender's player id
	/// so the reply reaches that player.
	/// </summary>
	struct RequestData<T> {
		public T request_;
		public int actionPointUniqueId_;
		public int playerId_;

		public RequestData( T request, int apUniqueId, int playerId ) {
			request_ = request;
			actionPointUniqueId_ = apUniqueId;
			playerId_ = playerId;
		}
	}

	/// <summary>
	/// Set by the host-change event; WaitRequest clears it at the start and ends the wait with an
	/// error when it turns true.
	/// </summary>
	private bool isHostChanged_ = false;
	private List<RequestData<Web.RequestQuestActionTreasureBox>> requestTreasureList_ = new List<RequestData<Web.RequestQuestActionTreasureBox>>();
	private List<RequestData<Web.RequestMultiQuestActionMultiTreasureBox>> requestMultiTreasureList_ = new List<RequestData<Web.RequestMultiQuestActionMultiTreasureBox>>();
	private List<RequestData<Web.RequestQuestActionGather>> requestGatherList_ = new List<RequestData<Web.RequestQuestActionGather>>();


	public MapActionMultiWebRequester( MapMultiController multiController ) {
		multiController.HostChangedEvent.AddListener( () => { isHostChanged_ = true; } );
	}

	/// <summary> 宝箱のリクエスト結果 </summary>
	public Web.ResponseQuestActionTreasureBox ResponseTreasure { get; set; }

	/// <summary> マルチ宝箱のリクエスト結果 </summary>
	public Web.ResponseMultiQuestActionMultiTreasureBox ResponseMultiTreasure { get; set; }

	/// <summary> 採取のリクエスト結果 </summary>
	public Web.ResponseQuestActionGather ResponseGather { get; set; }


	// 宝箱
	public override IEnumerator RequestTreasureBox( int actionPointUniqueId, Web.RequestQuestActionTreasureBox request, Action<Web.ResponseQuestActionTreasureBox> response, bool errorFollow = true ) {
		// LastRequestError afterwards tells whether the check failed. When not multi-connected
		// nothing is requested and the callback is not invoked.
		yield return ActionCheck( actionPointUniqueId );
		if( LastRequestError ) { yield break; }

		if( MapBody.IsMultiConnect ) {
			// Shared points go through the host, which makes the web request and replies.
			if( IsActionPointShare( actionPointUniqueId ) ) {
				MapBody.GetMultiController().SendRequestTreasure( actionPointUniqueId, request );
				// WaitRequest nulls ResponseTreasure first; if the wait ends through host change,
				// disconnect or error the property is still null and the callback receives null.
				yield return WaitRequest( () => ResponseTreasure == null );
				response( ResponseTreasure );
			} else {
				yield return base.RequestTreasureBox( actionPointUniqueId, request, response );
			}
		}
	}

	// マルチ宝箱
	public override IEnumerator RequestMultiTreasureBox( int actionPointUniqueId, Web.RequestMultiQuestActionMultiTreasureBox request, Action<Web.ResponseMultiQuestActionMultiTreasureBox> response, bool errorFollow = true ) {
		yield return ActionCheck( actionPointUniqueId );
		if( LastRequestError ) { yield break; }

		if( MapBody.IsMultiConnect ) {
			// Unlike treasure and gather, the multi treasure request always goes through the host,
			// whatever the share flag.
			MapBody.GetMultiController().SendRequestMultiTreasure( actionPointUniqueId, request );
			yield return WaitRequest( () => ResponseMultiTreasure == null );
			response( ResponseMultiTreasure );
		}
	}

	// 採取
	public override IEnumerator RequestGather( int actionPointUniqueId, Web.RequestQuestActionGather request, Action<Web.ResponseQuestActionGather> response, bool errorFollow = true ) {
		yield return ActionCheck( actionPointUniqueId );
		if( LastRequestError ) { yield break; }

		if( MapBody.IsMultiConnect ) {
			if( IsActionPointShare( actionPointUniqueId ) ) {
				MapBody.GetMultiController().SendRequestGathering( actionPointUniqueId, request );
				yield return WaitRequest( () => ResponseGather == null );
				response( ResponseGather );
			} else {
				yield return base.RequestGather( actionPointUniqueId, request, response );
			}
		}
	}

	// マルチ排他は現状存在しないので、単体のみ
	// 売買
	public override IEnumerator RequestShop( int actionPointUniqueId, Web.RequestQuestActionShop request, Action<Web.ResponseQuestActionShop> response ) {
		yield return ActionCheck( actionPointUniqueId );
		if( LastRequestError ) { yield break; }

		yield return base.RequestShop( actionPointUniqueId, request, response );
	}

	// 錬成
	public override IEnumerator RequestEnhance( int actionPointUniqueId, Web.RequestQuestActionEnhance request, Action<Web.ResponseQuestActionEnhance> response ) {
		yield return ActionCheck( actionPointUniqueId );
		if( LastRequestError ) { yield break; }

		yield return base.RequestEnhance( actionPointUniqueId, request, response );
	}

	// +Point
	public override IEnumerator RequestEventPoint( int actionPointUniqueId, Web.RequestQuestEventPoint request, Action<QuestWebOperator<Web.ResponseQuestEventPoint>> ret ) {
		// No ActionCheck here, so event points are requested even for finished action points.
		yield return base.RequestEventPoint( actionPointUniqueId, request, ret );
	}

	// 鍛冶
	public override IEnumerator RequestBlacksmith( int actionPointUniqueId, Web.RequestQuestActionBlacksmith request, Action<Web.ResponseQuestActionBlacksmith> response ) {
		yield return ActionCheck( actionPointUniqueId );
		if( LastRequestError ) { yield break; }

		yield return base.RequestBlacksmith( actionPointUniqueId, request, response );
	}


	// マルチリクエストを受け取る
	public void AddRequestTreasure( int apUniqueId, int playerId, Web.RequestQuestActionTreasureBox request ) {
		// Requests for a finished point, or while the action point manager is missing, are
		// rejected at once with an action-point-finished error instead of being queued.
		if( !AddRequest( requestTreasureList_, request, apUniqueId, playerId ) ) {
			MapBody.GetMultiController().SendResponseTreasure( playerId, CreateMultiErrorMessageApFinished( apUniqueId ), null );
		}
	}

	public void AddRequestMultiTreasure( int apUniqueId, int playerId, Web.RequestMultiQuestActionMultiTreasureBox request ) {
		if( !AddRequest( requestMultiTreasureList_, request, apUniqueId, playerId ) ) {
			MapBody.GetMultiController().SendResponseMultiTreasure( playerId, CreateMultiErrorMessageApFinished( apUniqueId ), null );
		}
	}

	public void AddRequestGather( int apUniqueId, int playerId, Web.RequestQuestActionGather request ) {
		if( !AddRequest( requestGatherList_, request, apUniqueId, playerId ) ) {
			MapBody.GetMultiController().SendResponseGathering( playerId, CreateMultiErrorMessageApFinished( apUniqueId ), null );
		}
	}

	private bool AddRequest<T>( List<RequestData<T>> list, T request, int apUniqueId, int playerId ) {
		if( IsActionPointFinished( apUniqueId ) ) { return false; }

		list.Add( new RequestData<T>( request, apUniqueId, playerId ) );
		return true;
	}


	private MapMultiOperator.ActionResponseErrorMessage CreateMultiErrorMessageApFinished( int apUniqId ) {
		return MapMultiOperator.ActionResponseErrorMessage.ApFinishError( apUniqId );
	}


	// 最大1リクエストのみ
	public override IEnumerator RequestUpdate() {
		while( true ) {
			// Only the host processes the lists, in order treasure, multi treasure, gather, and a
			// frame passes between passes.
			if( MapBody.IsMultiConnect && MonobitNetwork.isHost ) {
				yield return RequestUpdateT<Web.RequestQuestActionTreasureBox, Web.ResponseQuestActionTreasureBox>(
								requestTreasureList_, MapBody.GetMultiController().SendResponseTreasure,
								( response, error ) => ( !error && response != null && response.is_unlocked ) );
				yield return RequestUpdateT<Web.RequestMultiQuestActionMultiTreasureBox, Web.ResponseMultiQuestActionMultiTreasureBox>(
								requestMultiTreasureList_, MapBody.GetMultiController().SendResponseMultiTreasure,
								( response, error ) => ( !error && response != null && response.is_unlocked ) );
				yield return RequestUpdateT<Web.RequestQuestActionGather, Web.ResponseQuestActionGather>(
								requestGatherList_, MapBody.GetMultiController().SendResponseGathering,
								( response, error ) => ( !error && response != null ) );
			}
			yield return null;
		}
	}

	private IEnumerator RequestUpdateT<T, U>( List<RequestData<T>> list, Action<int, MapMultiOperator.ActionResponseErrorMessage, U> sendAction, Func<U, bool, bool> solveCheck )
		where T : WebOperator.RequestMessage where U : class, new() {
		// Requests are handled first in, first out. For a point that is already finished the web
		// request is skipped, error stays true and the sender gets a NetworkError message with a
		// null response.
		while( list.Count > 0 ) {
			var request = list[ 0 ];
			var apUniqueId = request.actionPointUniqueId_;

			U response = null;
			bool error = true;

			if( !IsActionPointFinished( apUniqueId ) ) {
				// error stays true unless the error callback sets it to false.
				yield return RequestT<T, U>( apUniqueId, request.request_, r => response = r, e => error = e, false );
			}

			var message = error ? MapMultiOperator.ActionResponseErrorMessage.NetworkError( apUniqueId ) : MapMultiOperator.ActionResponseErrorMessage.Success();
			sendAction( request.playerId_, message, response );
			list.Remove( request );

			// Once solved, the other queued requests for the same point are answered and removed:
			// if players 2 and 3 both asked for box 7 and player 2's request unlocked it, player 3
			// gets the same message with a null response, and the point is solved locally.
			if( solveCheck( response, error ) ) {
				foreach( var req in list.Where( r => r.actionPointUniqueId_ == apUniqueId ).ToList() ) {
					sendAction( req.playerId_, message, null );
					list.Remove( req );
				}

				var ap = SingletonBehaviour<ActionPointManager>.Instance.GetActionPointOrDefault( apUniqueId );
				if( ap != null ) { ap.ActionData.Variable.Solve( false, apUniqueId ); }
			}
		}
	}

	private IEnumerator WaitRequest( Func<bool> waitFunc ) {
		// Wait
		isHostChanged_ = false;
		LastRequestError = false;

		ResponseTreasure = null;
		ResponseMultiTreasure = null;
		ResponseGather = null;

		bool interrupt = false;
		// Closing the disconnect dialog interrupts the wait; the subscription ends when the block
		// exits.
		using( MapBody.GetMultiController().OnCloseDisconnectDialogAsObservable().Subscribe( _ => interrupt = true ) ) {
			using( NetworkIndicator.Request() ) {
				yield return new WaitWhile( () => {
					if( isHostChanged_ || LastRequestError || MonobitNetwork.host == null || interrupt ) { return false; }
					return waitFunc();
				} );

				var controller = MapBody.GetMultiController();
				// The wait is held until the disconnect dialog closes, so the error dialogs below
				// do not overlap it.
				if( controller != null && controller.IsDisconnectDialogOpening ) {
					yield return new WaitWhile( () => ( controller.IsDisconnectDialogOpening ) );
				}
			}

			// A host change, missing host or interrupt marks the request failed, but only a host
			// change shows a dialog here; an error flagged elsewhere gets the generic dialog.
			if( isHostChanged_ || MonobitNetwork.host == null || interrupt ) {
				LastRequestError = true;
				if( isHostChanged_ ) {
					yield return TopDialogManager.Instance.ShowOkWithId( "ConnectionErrorDiagTitle", "MultiErrorActionRequestHostChanged" );

				}
			} else if( LastRequestError ) {
				yield return TopDialogManager.Instance.ShowOkWithId( "ConnectionErrorDiagTitle", "MultiErrorActionRequest" );
			}
		}
	}

	private IEnumerator ActionCheck( int apUniqueId ) {
		LastRequestError = false;
		// Game clear is checked before the action point, so only one dialog is shown.
		if( MapBody.GetGameData() != null && MapBody.GetGameData().IsGameClear() ) {
			yield return TopDialogManager.Instance.ShowOkWithId( "ConnectionErrorDiagTitle", "MultiErrorAlreadyQuestClear" );
			LastRequestError = true;
		} else if( IsActionPointFinished( apUniqueId ) ) {
			yield return TopDialogManager.Instance.ShowOkWithId( "ConnectionErrorDiagTitle", "MultiErrorActionRequestAlreadyEnd" );
			LastRequestError = true;
		}
	}

	private bool IsActionPointFinished( int apUniqueId ) {
		// A missing action point manager counts as finished, so requests are rejected.
		if( !SingletonBehaviour<ActionPointManager>.IsValid ) { return true; }

		var ap = SingletonBehaviour<ActionPointManager>.Instance.GetActionPointOrDefault( apUniqueId );
		return ( ap == null || ap.ActionData.IsFinished );
	}

	// マルチ共有
	private bool IsActionPointShare( int apUniqueId ) {
		// A missing manager counts as not shared, so the base request runs.
		if( !SingletonBehaviour<ActionPointManager>.IsValid ) { return false; }

		var ap = SingletonBehaviour<ActionPointManager>.Instance.GetActionPointOrDefault( apUniqueId );
		return ( ap != null && ap.MasterData.multiShareFlag_ );
	}

}
