/*
 * Per-room inbox filled by BattleMultiOperator's receivers: one queue keyed by sender for each
 * message kind, plus berserker state. The constructor creates every queue, so they are never null.
 * RecievedSolverPlayerId starts at -1 and SolveReport starts false until a report arrives.
 */
using UnityEngine;
using UniRx;


public class BattleMultiRpcRecieveData {

	public BattleMultiRpcRecieveData() {
		TurnEndData = new BattleMultiRpcDataQueue<BattleSendTurnEndData>();
		TurnData = new BattleMultiRpcDataQueue<BattleSendTurnData>();
		TurnDataAck = new BattleMultiRpcDataQueue<BattleTurnIdentifier>();
		SolverTokenResponse = new BattleMultiRpcDataQueue<bool>();
		// -1 is the "nobody holds the slot" value that RecvRequestSolve checks before claiming it.
		RecievedSolverPlayerId = -1;
	}

	/// <summary> 仲間から受け取ったターンデータ </summary>
	public BattleMultiRpcDataQueue<BattleSendTurnData> TurnData { get; private set; }

	/// <summary> 仲間から受け取ったターンデータの応答 </summary>
	public BattleMultiRpcDataQueue<BattleTurnIdentifier> TurnDataAck { get; private set; }

	/// <summary> 仲間から受け取ったターン終了時のデータ </summary>
	public BattleMultiRpcDataQueue<BattleSendTurnEndData> TurnEndData { get; private set; }

	/// <summary> バーサーカー発動宣言の応答 </summary>
	public BattleMultiRpcDataQueue<bool> SolverTokenResponse { get; private set; }

	/// <summary> 受信したバーサーカー発動宣言を行ったプレイヤー　-1 は受け取ってない</summary>
	public int RecievedSolverPlayerId { get; set; }

	/// <summary> バーサーカー戦闘が終わった通知を受け取ったか </summary>
	public bool SolveReport { get; set; }
}
