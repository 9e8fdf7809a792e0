/*
 * Carries multiplayer battle messages between players in the same room over RPC. Each Send method
 * packs its data and calls this.RPC with the local room id and player id. Each MunRPC receiver
 * drops messages whose room id differs from the local one, then writes into the per-room
 * BattleMultiRpcRecieveData that the BattleMultiOperatorHolder singleton keeps. Receiving turn
 * data sends an acknowledgement back to its sender. For berserker requests, the first requester
 * recorded in storage keeps the slot until it resigns, and every requester gets a true or false
 * reply.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelnoTia;
using System.Linq.Expressions;

public class BattleMultiOperator : PelnoTia.MonoBehaviour {

	/// <summary>
	/// RPC method names are resolved through StaticReflection on the first send and then reused
	/// from these fields.
	/// </summary>
	string recvTurnDataMethodName_;
	string recvTurnDataAckMethodName_;
	string recvTurnEndDataMethodName_;



	/// <summary>
	/// Not cached: each access asks Battle.GetMultiController() again, so the controller can change
	/// between calls.
	/// </summary>
	private BattleMultiController OwnerMine { get { return Battle.GetMultiController(); } }

	int MyRoomId { get { return OwnerMine.N(-1, o => o.RoomId); } }

	int MyMonobitId { get { return AlneTec.NormerelNetwork.player.ID; } }
	
	/// <summary> 子クラスから受け取ったデータなどが格納される </summary>
	private BattleMultiRpcRecieveData MyStorage {
		get {
            // With a negative room id no storage is returned, so every receiver must cope with a
            // null storage.
            if( MyRoomId < 0 ) return null;
			// BattleMultiOperator復活の可能性がある限りはnullチェック必要
			return SingletonBehaviour<BattleMultiOperatorHolder>.Instance.N( s => s.GetStorage( MyRoomId ) );
		}
	}

	/// <summary> ターン開始時に送信される戦闘データを送る </summary>
	public void SendTurnData( BattleSendTurnData turnData, int[] destPlayerId = null ) {
		byte[] dest;
		int length;
		// When no recipients are given, the message goes to the controller's other players.
		destPlayerId = destPlayerId ?? OwnerMine.OtherPlayerIds.SelfOrEmpty().ToArray();
        // Serialized once, and the same buffer and length go to each recipient separately.
        MapParamConvert.ParamToBytes( turnData, out dest, out length );
		foreach( var playerId in destPlayerId ) {
			var player = OwnerMine.GetMonobitPlayer( playerId );
			// Room id and sender id travel with the payload so receivers can filter by room and
			// key the data by sender.
			this.RPC( recvTurnDataMethodName_ ?? ( recvTurnDataMethodName_ = StaticReflection.GetMemberName<BattleMultiOperator>( this, s => s.RecvTurnData( dest, length, OwnerMine.RoomId, OwnerMine.PlayerId ) ) ), player, dest, length, OwnerMine.RoomId, OwnerMine.PlayerId  );
		}
	}
	
	/// <summary> ターン開始時に送信された戦闘データ </summary>
	/// <remarks>コマンドなど重要なデータなのでTCPで送信する</remarks>
	[MunRPC]
	private void RecvTurnData( byte[] source, int length, int roomId, int senderPlayerId ) {
		// Messages stamped with another room's id are ignored without storing anything.
		if( IsValidRoomWithLog( roomId, "RecvTurnData" ) ) {
			var data = MapParamConvert.BytesToParam<BattleSendTurnData>( source, length );
			MyStorage.N( s => s.TurnData.Push( senderPlayerId, data ) );
			// The ack carries the received wave and turn, so the sender's TurnDataAck queue shows
			// which turn each peer got.
			SendTurnDataAck( senderPlayerId, roomId, data.waveNo_, data.turnNo_ );
		}
	}

	private void SendTurnDataAck( int targetPlayerId, int roomId, int waveNo, int turnNo ) {
		// Without a controller there is no player id or target lookup, so no ack is sent.
		if( OwnerMine == null ) {
			return;
		}

		var methodName = recvTurnDataAckMethodName_ ?? (recvTurnDataAckMethodName_ = StaticReflection.GetMemberName<BattleMultiOperator>(this, s => s.RecvTurnDataAck(roomId, OwnerMine.PlayerId, waveNo, turnNo)));
		var player = OwnerMine.GetMonobitPlayer( targetPlayerId );
		// If the target player can't be resolved, the ack is skipped.
		if( player != null ) {
			this.RPC( methodName, player, roomId, OwnerMine.PlayerId, waveNo, turnNo );
		}
	}

	[MunRPC]
	private void RecvTurnDataAck( int roomId, int senderPlayerId, int waveNo, int turnNo ) {
		if( IsValidRoomWithLog( roomId, "RecvTurnDataAck" ) ) {
			MyStorage.N( s => s.TurnDataAck.Push( senderPlayerId, new BattleTurnIdentifier( waveNo, turnNo ) ) );
		}
	}

	/// <summary> ターン終了時に送信される戦闘結果を送る </summary>
	public void SendTurnEndData( BattleSendTurnEndData turnEndData ) {
		byte[] dest;
		int length;
		MapParamConvert.ParamToBytes( turnEndData, out dest, out length );
		// Turn-end data is broadcast once to all other clients instead of being sent player by
		// player.
		this.RPC( recvTurnEndDataMethodName_ ?? ( recvTurnEndDataMethodName_ = StaticReflection.GetMemberName<BattleMultiOperator>( this, s => s.RecvTurnEndData( dest, length, OwnerMine.RoomId, OwnerMine.PlayerId ) ) ), MonobitTargets.Others, dest, length, OwnerMine.RoomId, OwnerMine.PlayerId  );
	}
	
	/// <summary> ターン終了時に送信された戦闘結果 </summary>
	/// <remarks>コマンドなど重要なデータなのでTCPで送信する</remarks>
	[MunRPC]
	public void RecvTurnEndData( byte[] source, int length, int roomId, int senderPlayerId ) {
		if( IsValidRoomWithLog( roomId, "RecvTurnData" ) ) {
			BattleSendTurnEndData data = MapParamConvert.BytesToParam<BattleSendTurnEndData>( source, length );
			// Looks up storage by the incoming room id through GetStorage, which creates an empty
			// storage if the room has none yet.
			SingletonBehaviour<BattleMultiOperatorHolder>.Instance.N( s => s.GetStorage(roomId).TurnEndData.Push( senderPlayerId, data ) );
		}
	}

	/// <summary> 戦闘中にバーサーカー使用を宣言 </summary>
	public void SendRequestSolve() {
		// The method name is passed as a literal string, so it must match RecvRequestSolve
		// exactly.
		this.RPC( "RecvRequestSolve", MonobitTargets.Others, OwnerMine.RoomId, OwnerMine.PlayerId );
	}
	
	/// <summary> 戦闘中にバーサーカーが使用された宣言を受けた </summary>
	[MunRPC]
	private void RecvRequestSolve( int roomId, int senderPlayerId ) {
		if( IsValidRoomWithLog( roomId, "RecvRequestSolve" ) ) {
			var sto = MyStorage;
			// First come wins: the slot is only claimed while it holds -1, meaning nobody has it.
			if( sto != null && sto.RecievedSolverPlayerId < 0 ) {
				sto.RecievedSolverPlayerId = senderPlayerId;	
			}

			// The reply is true only if the sender now holds the slot. A second requester gets
			// false, a repeat from the holder gets true again, and a missing storage gives false.
			SendAckRequestSolve( senderPlayerId, ( sto != null && sto.RecievedSolverPlayerId == senderPlayerId ) );
		}
	}

	/// <summary> バーサーカー使用宣言の応答 </summary>
	private void SendAckRequestSolve( int targetPlayerId, bool ack ) {
		var player = OwnerMine.GetMonobitPlayer( targetPlayerId );
		// Replies directly to the requester, stamped with the local room id.
		this.RPC( "RecvAckRequestSolve", player, MyRoomId, OwnerMine.PlayerId, ack );
	}

	/// <summary> バーサー使用宣言の応答を受ける </summary>
	[MunRPC]
	private void RecvAckRequestSolve( int roomId, int senderPlayerId, bool ack ) {
		if( IsValidRoomWithLog( roomId, "RecvAckRequestSolve" ) ) {
			var sto = MyStorage;
			if( sto != null ) {
				// The reply is stored under the responder's id, one entry per peer.
				sto.SolverTokenResponse.Push( senderPlayerId, ack );
			}
		}
	}

	/// <summary> バーサーカー辞退を宣言する </summary>
	public void SendResignSolve() {
		// Sent to All including the sender, so the sender's own storage is released too.
		this.RPC( "RecvResignSolve", MonobitTargets.All, OwnerMine.RoomId, OwnerMine.PlayerId );
	}

	/// <summary> バーサーカー辞退宣言を受ける </summary>
	[MunRPC]
	private void RecvResignSolve( int roomId, int senderPlayerId ) {
		if( IsValidRoomWithLog( roomId, "RecvResignSolve" ) ) {
			var sto = MyStorage;
			// Only the current holder can release the slot. A resign from anyone else changes
			// nothing.
			if( sto != null && sto.RecievedSolverPlayerId == senderPlayerId ) {
				sto.RecievedSolverPlayerId = -1;
			}
		}
	}

	/// <summary> バーサーカー戦闘終了を報告する </summary>
	public void SendSolveReport() {
		// Sent to All, so the reporting client also handles its own report.
		this.RPC( "RecvSolveReport", MonobitTargets.All, OwnerMine.RoomId, OwnerMine.PlayerId );
	}

	/// <summary> バーサーカー戦闘終了報告を受ける </summary>
	[MunRPC]
	private void RecvSolveReport( int roomId, int senderPlayerId ) {
		if( IsValidRoomWithLog( roomId,"RecvSolveReport" ) ) {
			var sto = MyStorage;
			if( sto == null ) { return; }

			// Only the client that sent the report runs SolveAp. Every receiver marks SolveReport.
			if( OwnerMine.PlayerId == senderPlayerId ) {
				OwnerMine.SolveAp();
			}

			sto.SolveReport = true;
		}
	}
	
	/// <summary> ルームが合ってるか </summary>
	bool IsValidRoomWithLog( int roomId, string tag = null ) {
		// The tag argument is not used here. The check is a plain comparison with the local room
		// id.
		return roomId == MyRoomId;
	}
}

/// <summary> RPC受信時に格納される場をこのコンポーネントで提供。RPC送信を受けるためにはシーンにいる必要 </summary>
public class BattleMultiOperatorHolder : SingletonBehaviour<BattleMultiOperatorHolder> {
	/// <summary>
	/// Keyed by room id, one storage per room.
	/// </summary>
	private Dictionary<int, BattleMultiRpcRecieveData> Storages { get; set; }

	/// <summary> ストレージを初期化 </summary>
	protected override void OnAwake() {
		Storages = new Dictionary<int, BattleMultiRpcRecieveData>();
	}

	/// <summary> ルームIdに対応するストレージを取得 </summary>
	public BattleMultiRpcRecieveData GetStorage( int roomId ) {
		// Created on first request, so receivers never get a missing entry from this method.
		if( !Storages.ContainsKey( roomId ) ) {
			Storages[roomId] = new BattleMultiRpcRecieveData();
		}
		return Storages[roomId];
	}

	/// <summary> ストレージを片付ける(本当は通信遮断時にする。が手を加えれなさそうなので…) </summary>
	public void ClearStorage( int roomId ) {
		// Clearing a room that has no storage does nothing.
		if( Storages.ContainsKey( roomId ) ) {
			Storages.Remove( roomId );
		}
	}

	/// <summary>
	/// Calls to this method are compiled out unless TL_DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("TL_DEBUG")]
	void LOG_STORAGE_CACHE( int roomId ) {
		if( Storages.ContainsKey( roomId ) ) {
			var sto = Storages[roomId];
			if( ! sto.TurnData.Empty ) {
			}
			if( ! sto.TurnEndData.Empty ) {
			}
		}
	}
}
