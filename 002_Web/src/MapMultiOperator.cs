/*
 * Synchronises a shared map session over the network by pairing each Send method, which packs
 * arguments or byte-serialised parameters through MapParamConvert and issues an RPC, with a
 * MunRPC-marked Recv method that runs on the target peer. Shared state lives in the
 * MapMultiController returned by MapBody.GetMultiController(): the Players table keyed by game
 * player id, its Storage queues, lock and standby-room data, and the undelivered drop history.
 * Most flows are request/response: a client addresses the host, and the host answers one player,
 * found through GetMonobitPlayer, or broadcasts. Action results go through RpcSecureForAction,
 * which wraps an error record and invokes a named Recv method by reflection on the receiver.
 * Variable changes are funnelled through the host, which applies each change locally and then
 * rebroadcasts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using PelnoTia;
using Web;

/// <summary>
/// マルチ通信を行うオペレータ
/// </summary>
public class MapMultiOperator : PelnoTia.MonoBehaviour {
	/// <summary>
	/// Outcome record sent with each action response; it is serialised by MapParamConvert together
	/// with the response, so its state lives in SerializeField fields rather than auto-properties.
	/// </summary>
	[Serializable]
	public class ActionResponseErrorMessage {
		[Serializable]
		public enum ErrorReason {
			Success,
			AlreadyFinished,
			NetworkError
		}

		/// <summary>
		/// Both fields are written only through the private constructor and the static factories
		/// below.
		/// </summary>
		[SerializeField] private ErrorReason errorReason_;
		[SerializeField] private int apUniqId_;

		/// <summary>
		/// Private so that instances come only from Success, ApFinishError or NetworkError.
		/// </summary>
		private ActionResponseErrorMessage(ErrorReason errorReason) {
			this.errorReason_ = errorReason;
		}

		public ErrorReason Reason => this.errorReason_;

		/// <summary>
		/// Any reason other than Success counts as an error, including AlreadyFinished.
		/// </summary>
		public bool HasError => this.Reason != ErrorReason.Success;

		/// <summary>
		/// Only the two error factories assign this; for a Success result it keeps the default of
		/// 0.
		/// </summary>
		public int ApUniqId {
			get => this.apUniqId_;
			private set => this.apUniqId_ = value;
		}

		public static ActionResponseErrorMessage Success() {
			return new ActionResponseErrorMessage(ErrorReason.Success);
		}

		/// <summary>
		/// Error for an action point that had already finished; RecvRpcSecureForAction uses the id
		/// to re-request that point's variable cache.
		/// </summary>
		public static ActionResponseErrorMessage ApFinishError(int apUniqId) {
			return new ActionResponseErrorMessage(ErrorReason.AlreadyFinished)
				{ ApUniqId = apUniqId };
		}

		/// <summary>
		/// Network failure on the host side; it triggers the same cache re-request as
		/// AlreadyFinished.
		/// </summary>
		public static ActionResponseErrorMessage NetworkError(int apUniqId) {
			return new ActionResponseErrorMessage(ErrorReason.NetworkError) { ApUniqId = apUniqId };
		}

		public override string ToString() {
			return "reason:{0}".Formats(this.Reason);
		}
	}
	/// <summary>
	/// Looked up on every access, so it follows whatever controller MapBody currently holds.
	/// </summary>
	MapMultiController Owner => MapBody.GetMultiController();
	/// <summary>
	/// Null when there is no Owner; several Recv handlers index this directly and rely on it being
	/// present.
	/// </summary>
	Dictionary<int, MapMonobitPlayerData> Players => this.Owner ? this.Owner.Players : null;
	/// <summary>
	/// Returns -1 when there is no Owner, which matches no key in Players.
	/// </summary>
	public int PlayerId => this.Owner ? this.Owner.PlayerId : -1;
	/// <summary>
	/// Set to true by SendRestoreDataRequest and never reset in this class.
	/// </summary>
	public bool IsRestore { get; private set; }

	/// <summary>
	/// Reads and writes go straight to the Owner, so using this without an Owner fails.
	/// </summary>
	public Dictionary<int, MapSendStandbyRoomList> StandbyRoomList {
		get => this.Owner.StandbyRoomList;
		set => this.Owner.StandbyRoomList = value;
	}

	/// <summary>
	/// Sent as an int by SendRequest2Host and cast back in RecvRequest2Host; unknown values are
	/// ignored there.
	/// </summary>
	public enum Request2Host {
		CenterOfRegion,
		MissionIndices
	}

	/// <summary>
	/// Conditional: calls are removed unless TL_DEBUG is defined.
	/// </summary>
	[Conditional("TL_DEBUG")]
	private static void RPC_LOG(string methodname, string message) {
	}

	/// <summary>
	/// Maps a game player id to the connected network player through its MonobitId. The dictionary
	/// indexer throws when playerId is not in Players, and the method returns null when no
	/// connected player has that ID.
	/// </summary>
	private PelnoTia.NormerelPlayer GetMonobitPlayer(int playerId) {
		var id = this.Players[playerId].MonobitId;
		return AlneTec.NormerelNetwork.playerList.FirstOrDefault(p => p.ID == id);
	}

	/// <summary>
	/// Keeps the operator alive across scene loads so that RPCs addressed to it still find a
	/// receiver.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Target of both SafeRpc overloads; the real method name arrives as the first argument and
	/// runs later in a coroutine.
	/// </summary>
	[MunRPC]
	private void SafeRpcImpl(string methodname, params object[] args) {
		this.StartCoroutine(this.WaitUntilInitAndInvoke(methodname, args));
	}

	/// <summary>
	/// Delays dispatch until a controller and its Players table exist, so an RPC that arrives early
	/// is not lost.
	/// </summary>
	private IEnumerator WaitUntilInitAndInvoke(string methodname, params object[] args) {
		yield return new WaitUntil(() => this.Owner != null && this.Players != null);
		this.RpcInvokeMember(methodname, args);
	}

	/// <summary>
	/// Dispatches a method by name on this instance via reflection, passing args positionally;
	/// names that fail IsRpcMethodName are dropped silently.
	/// </summary>
	private void RpcInvokeMember(string methodname, params object[] args) {
		if(!this.IsRpcMethodName(methodname)) return;
		var method = this.GetType().InvokeMember(methodname, System.Reflection.BindingFlags.InvokeMethod |
			System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
			System.Reflection.BindingFlags.Instance, null, this, args);
	}

	/// <summary>
	/// Only names whose methods on this type are all marked MunRPC may be invoked remotely.
	/// </summary>
	private bool IsRpcMethodName(string methodname) {
		if(string.IsNullOrEmpty(methodname)) return false;
		var candidates = this.GetType().GetMethods(
			System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
			System.Reflection.BindingFlags.Instance)
			.Where(m => m.Name == methodname)
			.ToArray();
		// Every overload must carry MunRPC. For example "RecvRegion" passes, while "SendRegion" is
		// rejected because neither of its two overloads is an RPC.
		return candidates.Length > 0
			&& candidates.All(m => m.IsDefined(typeof(MunRPC), true));
	}

	/// <summary>
	/// Routes through SafeRpcImpl so the receiver waits for initialisation before running
	/// methodName.
	/// </summary>
	public void SafeRpc(string methodName, PelnoTia.NormerelTargets target, params object[] parameters) {
		MonobitMonoBehaviourEx.RPC(this, "SafeRpcImpl", target, methodName, parameters);
	}

	public void SafeRpc(string methodName, PelnoTia.NormerelPlayer targetPlayer, params object[] parameters) {
		MonobitMonoBehaviourEx.RPC(this, "SafeRpcImpl", targetPlayer, methodName, parameters);
	}

	/// <summary>
	/// Broadcasts the region centre to the other peers as two doubles, since the Location itself is
	/// not sent.
	/// </summary>
	public void SendRegion(Location center) {
		this.RPC("RecvRegion", MonobitTargets.Others,
			center.latitude_, center.longitude_);
	}

	/// <summary>
	/// Host-side reply to a single player; it sends nothing if the player is unknown or MapField
	/// has no PlayRegion yet.
	/// </summary>
	public void SendRegion(int playerId) {
		var cond = this.Players.ContainsKey(playerId)
			&& SingletonBehaviour<MapField>.Instance.N(x => x.PlayRegion != null);
		if (cond) {
			var center = SingletonBehaviour<MapField>.Instance.PlayRegion.Center;
			this.RPC("RecvRegion", this.GetMonobitPlayer(playerId),
				center.latitude_, center.longitude_);
		}
	}

	[MunRPC]
	public void RecvRegion(double latitude, double longitude) {
		var center = new Location(latitude, longitude);
		this.Owner.Storage.MapRegion.Push(center);
	}

	/// <summary>
	/// Announces this peer to everyone, itself included, with its game id, network id, character,
	/// name, account id and current guide point, which stays -1 when there is no MapGuideManager.
	/// </summary>
	public void SendMonobitPlayerData(int charaId) {
		var guideApId = -1;
		if(SingletonBehaviour<MapGuideManager>.IsValid) {
			guideApId = SingletonBehaviour<MapGuideManager>.Instance.GetCurrentGuideApUniqueId(this.PlayerId);
		}
		this.RPC("RecvMonobitPlayerData", MonobitTargets.All,
			this.PlayerId,
			AlneTec.NormerelNetwork.player.ID,
			charaId,
			LoadUserData.Player.Name,
			LoadUserData.Player.PlayerId,
			guideApId);
	}

	/// <summary>
	/// Registers or replaces the sender's entry in Players.
	/// </summary>
	[MunRPC]
	void RecvMonobitPlayerData(int playerId,
			int monobitPlayerId,
			int charaId,
			string playerName,
			ulong playerUniqueId,
			int guideApId) {
		// An id that is already present means the player is joining again, so a ReEnter notice is
		// shown before the entry is replaced.
		if(this.Players.ContainsKey(playerId)) {
			MapNotification.NotificateMulti(
				playerId,
				playerName,
				MapMultiNotification.MultiType.ReEnter,
				false);
		}
		var monobitPlayerData = new MapMonobitPlayerData(monobitPlayerId, charaId, playerName, playerUniqueId)
			{ };
		// Overwrites any earlier entry, so state kept on the old entry, such as locks or retire
		// flags, is not carried over.
		this.Players[playerId] = monobitPlayerData;
	}

	/// <summary>
	/// Heartbeat to the host, which stamps the sender's ActiveTime.
	/// </summary>
	public void SendUpdateActiveTime() {
		this.RPC("RecvUpdateActiveTime", MonobitTargets.Host, this.PlayerId);
	}

	/// <summary>
	/// Uses the receiver's local clock, so ActiveTime reflects when the host heard from the player.
	/// </summary>
	[MunRPC]
	void RecvUpdateActiveTime(int playerId) {
		if(this.Players == null) return;
		if(this.Players.ContainsKey(playerId)) {
			this.Players[playerId].ActiveTime = DateTime.Now;
		}
	}

	/// <summary>
	/// Tells the other peers that this player has retired.
	/// </summary>
	public void SendRetire() {
		this.RPC("RecvRetire", MonobitTargets.Others, this.PlayerId);
	}
	
	/// <summary>
	/// Marks the player as retired and shows a Retire notice; nothing happens for an unknown id.
	/// </summary>
	[MunRPC]
	void RecvRetire(int playerId) {
		this.Players.GetValueOrDefault(playerId).N(p => {
			p.IsRetire = true;
			MapNotification.NotificateMulti(playerId, p.PlayerName, MapMultiNotification.MultiType.Retire, p.IsRetire);
		});
	}

	/// <summary>
	/// Conditional: calls are compiled out unless MAP_MULTI_OPERATOR_ENABLE_RESPONSE_LOG is
	/// defined.
	/// </summary>
	[Conditional("MAP_MULTI_OPERATOR_ENABLE_RESPONSE_LOG")]
	static void RESPONSE_LOG<T>(string methodName, T response) {
		string json = response == null ? "null" : JsonUtility.ToJson(response);
	}

	#region Action 中の RPC ラッパーメソッド

	/// <summary>
	/// Client request to the host for a treasure-box action, tagged with the action point id and
	/// sender so the host can answer the right player.
	/// </summary>
	public void SendRequestTreasure(int apUniqueId, Web.RequestQuestActionTreasureBox request) {
		MapParamConvert.ParamToBytes(request, out var requestSource, out var sourceLength);
		monobitView.RpcSecure(
			"RecvRequestTreasure",
			PelnoTia.NormerelTargets.Host,
			false,
			true,
			apUniqueId, this.PlayerId, requestSource, sourceLength);
	}

	/// <summary>
	/// Host side: deserialises the request and queues it on the multi web requester with its action
	/// point and player ids; the reply comes back later through SendResponseTreasure.
	/// </summary>
	[MunRPC]
	void RecvRequestTreasure(int apUniqueId, int playerId, byte[] requestSource, int requestLength) {
		var request = MapParamConvert.BytesToParam<Web.RequestQuestActionTreasureBox>(
			requestSource, requestLength);
		var webRequester = SingletonBehaviour<MapBody>.Instance.ActionWebRequester as MapActionMultiWebRequester;
		webRequester.AddRequestTreasure(apUniqueId, playerId, request);
	}

	/// <summary>
	/// Host reply to one player, routed through RpcSecureForAction so the receiver also gets the
	/// error record.
	/// </summary>
	public void SendResponseTreasure(int playerId, ActionResponseErrorMessage error, Web.ResponseQuestActionTreasureBox response) {
		MapParamConvert.ParamToBytes(response, out var param, out var length);
		this.RpcSecureForAction<Web.ResponseQuestActionTreasureBox>(
			"RecvResponseTreasure", playerId, error, response);
	}

	/// <summary>
	/// Invoked by name from RecvRpcSecureForAction with error set to error.HasError.
	/// </summary>
	[MunRPC]
	void RecvResponseTreasure(bool error, byte[] requestSource, int requestLength) {
		// On error the payload is not read and a null response is stored, so the requester sees
		// null alongside LastRequestError.
		var response = error ? null : MapParamConvert.BytesToParam
			<Web.ResponseQuestActionTreasureBox>(requestSource, requestLength);
		var webRequester = SingletonBehaviour<MapBody>.Instance.ActionWebRequester as MapActionMultiWebRequester;
		webRequester.ResponseTreasure = response;
		webRequester.LastRequestError = error;
	}

	/// <summary>
	/// Multi-treasure version of SendRequestTreasure; the flow and tagging are the same.
	/// </summary>
	public void SendRequestMultiTreasure(int apUniqueId, Web.RequestMultiQuestActionMultiTreasureBox request) {
		MapParamConvert.ParamToBytes(request, out var requestSource, out var sourceLength);
		monobitView.RpcSecure(
			"RecvRequestMultiTreasure",
			PelnoTia.NormerelTargets.Host,
			false,
			true,
			apUniqueId, this.PlayerId, requestSource, sourceLength);
	}

	/// <summary>
	/// Queues the request on the host's web requester for later processing.
	/// </summary>
	[MunRPC]
	void RecvRequestMultiTreasure(int apUniqueId, int playerId, byte[] requestSource, int requestLength) {
		var request = MapParamConvert.BytesToParam<Web.RequestMultiQuestActionMultiTreasureBox>(
			requestSource, requestLength);
		var webRequester = SingletonBehaviour<MapBody>.Instance.ActionWebRequester as MapActionMultiWebRequester;
		webRequester.AddRequestMultiTreasure(apUniqueId, playerId, request);
	}

	/// <summary>
	/// Same reply path as SendResponseTreasure.
	/// </summary>
	public void SendResponseMultiTreasure(int playerId, ActionResponseErrorMessage error, Web.ResponseMultiQuestActionMultiTreasureBox response) {
		this.RpcSecureForAction<Web.ResponseMultiQuestActionMultiTreasureBox>(
			"RecvResponseMultiTreasure", playerId, error, response);
	}

	/// <summary>
	/// Invoked by name from RecvRpcSecureForAction; a null response is stored when error is true.
	/// </summary>
	[MunRPC]
	void RecvResponseMultiTreasure(bool error, byte[] requestSource, int requestLength) {
		var response = error ? null : MapParamConvert.BytesToParam
			<Web.ResponseMultiQuestActionMultiTreasureBox>(requestSource, requestLength);
		var webRequester = SingletonBehaviour<MapBody>.Instance.ActionWebRequester as MapActionMultiWebRequester;
		webRequester.ResponseMultiTreasure = response;
		webRequester.LastRequestError = error;
	}

	/// <summary>
	/// Gathering version of the request-to-host pattern.
	/// </summary>
	public void SendRequestGathering(int apUniqueId, Web.RequestQuestActionGather request) {
		MapParamConvert.ParamToBytes(request, out var requestSource, out var sourceLength);
		monobitView.RpcSecure(
			"RecvRequestGathering",
			PelnoTia.NormerelTargets.Host,
			false,
			true,
			apUniqueId, this.PlayerId, requestSource, sourceLength);
	}

	/// <summary>
	/// Queues the gather request on the host's web requester.
	/// </summary>
	[MunRPC]
	void RecvRequestGathering(int apUniqueId, int playerId, byte[] requestSource, int requestLength) {
		var request = MapParamConvert.BytesToParam<Web.RequestQuestActionGather>(
			requestSource, requestLength);
		var webRequester = SingletonBehaviour<MapBody>.Instance.ActionWebRequester as MapActionMultiWebRequester;
		webRequester.AddRequestGather(apUniqueId, playerId, request);
	}

	/// <summary>
	/// Gathering reply path through RpcSecureForAction.
	/// </summary>
	public void SendResponseGathering(int playerId, ActionResponseErrorMessage error, Web.ResponseQuestActionGather response) {
		this.RpcSecureForAction<Web.ResponseQuestActionGather>(
			"RecvResponseGathering", playerId, error, response);
	}

	/// <summary>
	/// Invoked by name from RecvRpcSecureForAction; a null response is stored on error.
	/// </summary>
	[MunRPC]
	void RecvResponseGathering(bool error, byte[] requestSource, int requestLength) {
		var response = error ? null : MapParamConvert.BytesToParam
			<Web.ResponseQuestActionGather>(requestSource, requestLength);
		var webRequester = SingletonBehaviour<MapBody>.Instance.ActionWebRequester as MapActionMultiWebRequester;
		webRequester.ResponseGather = response;
		webRequester.LastRequestError = error;
	}

	/// <summary>
	/// Broadcasts a quiz answer to all peers, sender included, so every peer records the same
	/// answers.
	/// </summary>
	public void SendQuizAnswer(int roomId, MapMultiQuizAnswerData answer) {
		MapParamConvert.ParamToBytes(answer, out var answerBuffer, out var answerBufferLength);
		this.RPC("RecvQuizAnswer", MonobitTargets.All, this.PlayerId, roomId,
			answerBuffer, answerBufferLength);
	}

	/// <summary>
	/// Returns early when no controller exists; otherwise the answer is queued per player and room.
	/// </summary>
	[MunRPC]
	void RecvQuizAnswer(int playerId, int roomId, byte[] source, int length) {
		if(this.Owner == null) return;
		var answer = MapParamConvert.BytesToParam<MapMultiQuizAnswerData>(source, length);
		this.Owner.Storage.QuizStorages.PushAnswer(playerId, roomId, answer);
	}


	/// <summary>
	/// Sends an action response and its error record to one player as two serialised buffers,
	/// naming the Recv method the receiver should run.
	/// </summary>
	private bool RpcSecureForAction<TResponse>(string methodName, int playerId,
			ActionResponseErrorMessage error, TResponse response)
			where TResponse : class {
		var targetPlayer = this.GetMonobitPlayer(playerId);
		// Returns false without sending when the player is no longer connected.
		if(targetPlayer == null) return false;

		MapParamConvert.ParamToBytes(error, out var errorSource, out var errorLength);
		MapParamConvert.ParamToBytes(response, out var source, out var length);
		this.monobitView.RpcSecure(
			"RecvRpcSecureForAction",
			targetPlayer,
			false,
			true,
			methodName, errorSource, errorLength, source, length);
		return true;
	}

	/// <summary>
	/// Receiver side of RpcSecureForAction: decodes the error and then calls the named handler.
	/// </summary>
	[MunRPC]
	void RecvRpcSecureForAction(string methodName, byte[] errorSource, int errorLength,
			byte[] response, int responseLength) {
		var error = MapParamConvert.BytesToParam<ActionResponseErrorMessage>(errorSource, errorLength);
		// The named handler is invoked before any recovery, so it always receives the error flag
		// and buffer, whatever the reason.
		this.RpcInvokeMember(methodName, error.HasError, response, responseLength);
		if(!error.HasError) return;
		// For AlreadyFinished and NetworkError the client asks the host for fresh variable values
		// of that action point; Success and unknown reasons do nothing more.
		switch(error.Reason) {
			case ActionResponseErrorMessage.ErrorReason.AlreadyFinished:
			case ActionResponseErrorMessage.ErrorReason.NetworkError:
				this.SendRequestVariableCacheInAction(error.ApUniqId);
				break;
			case ActionResponseErrorMessage.ErrorReason.Success:
			default:
				break;
		}
	}

	/// <summary>
	/// 以前の Action で変更した変数を安全のために再度更新を求める要求を送る。
	/// これ <see cref="RecvResponseVariableCache"/> が返る
	/// レスポンスが来なくてもゲームは進む
	/// </summary>
	void SendRequestVariableCacheInAction(int apUniqId) {
		// Returns without sending when the manager is missing or the action point has no local
		// variable.
		if(!SingletonBehaviour<ActionPointManager>.IsValid) return;
		var apLocalVariable
			= SingletonBehaviour<ActionPointManager>.Instance.GetLocalVariableOfActionPoint(apUniqId);
		if(apLocalVariable == null) return;
		this.RPC(
			"RecvRequestVariableCache",
			MonobitTargets.Host,
			this.PlayerId,
			apLocalVariable.UniqId);
	}

	/// <summary>
	/// Host side: serialises its copy of the variable, which may be absent, and replies only to the
	/// sender.
	/// </summary>
	[MunRPC]
	void RecvRequestVariableCache(int senderPlayerId, int variableUniqId) {
		var apLocalVariable
			= SingletonBehaviour<ActionPointManager>.Instance.GetVariableOrDefault(variableUniqId);
		var data = MapActionVariableCacheData.Create(apLocalVariable);
		MapParamConvert.ParamToBytes(data, out var buffer, out var length);
		this.RPC(
			"RecvResponseVariableCache",
			this.GetMonobitPlayer(senderPlayerId),
			variableUniqId, buffer, length);
	}

	/// <summary>
	/// Client side of the cache exchange; the payload is decoded with BytesToParamOrDefault.
	/// </summary>
	[MunRPC]
	void RecvResponseVariableCache(int variableUniqId, byte[] source, int length) {
		if(!SingletonBehaviour<ActionPointManager>.IsValid) return;
		var cache = MapParamConvert.BytesToParamOrDefault<MapActionVariableCacheData>(source, length);
		// A missing cache means the host has no such variable, so the action points depending on
		// it are removed locally instead of restored.
		if(cache == null) {
			SingletonBehaviour<ActionPointManager>.Instance.RemoveApDependOnVariable(variableUniqId);
			return;
		}
		// Restores using the uniq id carried in the cache, not the variableUniqId argument.
		MapActionVariable.Restore(
			SingletonBehaviour<ActionPointManager>.Instance.GetVariableOrDefault(cache.UniqId),
			cache);
	}

	/// <summary>
	/// 求人の参加要請を他者に知らせる。
	/// リクエストであり、送ってすぐに求人に参加するわけではない。
	/// </summary>
	public void SendRecruitApLocalVariableUniqId(int apLocalVariableUniqId) {
		// Broadcasts to all peers, sender included, so every Players entry shows the same recruit
		// id.
		this.RPC(
			"RecvRecruitApLocalVariableUniqId",
			MonobitTargets.All,
			apLocalVariableUniqId,
			this.PlayerId);
	}

	/// <summary>
	/// Records the sender's recruit id and may show a Recruit notice.
	/// </summary>
	[MunRPC]
	void RecvRecruitApLocalVariableUniqId(int apLocalVariableUniqId, int playerId) {
		if(this.Players.ContainsKey(playerId)) {
			this.Players[playerId].RecruitApLocalVariableUniqId = apLocalVariableUniqId;
		}
		// Counts players now recruiting for this id after the update, so the sender is already
		// included in the count.
		var num = this.Players.Values.Count(p => p.RecruitApLocalVariableUniqId == apLocalVariableUniqId);
		// The notice shows only to other players, for a valid id, and only when the sender is the
		// sole recruiter; a second player joining the same recruitment raises no notice.
		if(playerId != this.PlayerId
			&& ActionPointDataHolder.IsValidUniqId(apLocalVariableUniqId) 
			&& num == 1) {
			MapNotification.NotificateMulti(
				playerId,
				this.Players[playerId].N(p => p.PlayerName),
				MapMultiNotification.MultiType.Recruit,
				this.Players[playerId].N(p => p.IsRetire));
		}
	}

	/// <summary>
	/// Broadcasts this player's lock id directly to all peers, without the arbitration that
	/// SendLockAction performs.
	/// </summary>
	public void SendLockApLocalVariableUniqId(int apLocalVariableUniqId) {
		this.RPC(
			"RecvLockApLocalVariableUniqId",
			MonobitTargets.All,
			apLocalVariableUniqId,
			this.PlayerId);
	}

	/// <summary>
	/// Stores the lock id without checking whether another player already holds it.
	/// </summary>
	[MunRPC]
	void RecvLockApLocalVariableUniqId(int apLocalVariableUniqId, int playerId) {
		if(this.Players.ContainsKey(playerId)) {
			this.Players[playerId].LockApLocalVariableUniqId = apLocalVariableUniqId;
		}
	}

	/// <summary>
	/// ロックは全プレイヤー(自分含め)に通知され
	/// </summary>
	public void SendLockAction(int apLocalVariableUniqId) {
		// Asks the host to grant a lock; the decision returns to all peers through
		// RecvLockActionResult.
		this.RPC(
			"RecvLockAction",
			MonobitTargets.Host,
			apLocalVariableUniqId,
			this.PlayerId);
	}

	/// <summary>
	/// Host-side arbitration, which grants the lock only when no other player holds the same id.
	/// </summary>
	[MunRPC]
	void RecvLockAction(int apLocalVariableUniqId, int playerId) {
		var result = false;
		// Example: if player 2 already holds lock 10, a request by player 3 for 10 fails, while a
		// repeated request by player 2 for 10 succeeds.
		if(this.Players.ContainsKey(playerId)
			&& !this.Players.Any(p => p.Value.LockApLocalVariableUniqId == apLocalVariableUniqId
				&& p.Key != playerId)) {
			this.Players[playerId].LockApLocalVariableUniqId = apLocalVariableUniqId;
			result = true;
		}
		// The result is broadcast whether or not it succeeded, so the requester always gets an
		// answer.
		this.RPC(
			"RecvLockActionResult",
			MonobitTargets.All,
			apLocalVariableUniqId,
			playerId,
			result);
	}

	/// <summary>
	/// Runs on every peer so all Players tables show the granted lock.
	/// </summary>
	[MunRPC]
	void RecvLockActionResult(int apLocalVariableUniqId, int playerId, bool result) {
		// A refused lock leaves every table unchanged.
		if(result) {
			this.Players[playerId].LockApLocalVariableUniqId = apLocalVariableUniqId;
		}
		// Only the requesting peer records the outcome on the controller.
		if(this.PlayerId == playerId) {
			this.Owner.IsLockResult = result;
		}
	}

	/// <summary>
	/// ロック解除は全プレイヤー(自分含め)に通知される
	/// </summary>
	public void SendUnlockAction() {
		this.RPC(
			"RecvUnlockAction",
			MonobitTargets.All,
			this.PlayerId);
	}

	/// <summary>
	/// -1 is the value meaning the player holds no lock.
	/// </summary>
	[MunRPC]
	void RecvUnlockAction(int playerId) {
		if(this.Players.ContainsKey(playerId)) {
			this.Players[playerId].LockApLocalVariableUniqId = -1;
		}
	}

	#endregion // Action 中の RPC ラッパーメソッド

	/// <summary>
	/// アクションポイント情報を受け取るまで待つ
	/// </summary>
	/// <returns>同期が成功したかどうか</returns>
	public IEnumerator WaitUntilRecvActionPointInfo(Ref<bool> success) {
		// The host id is captured at the start; a host change during the wait ends it as a
		// failure.
		var hostId = AlneTec.NormerelNetwork.host.ID;
		// Starting at -100 makes the first loop pass send the request immediately.
		var lastTime = -100f;
		// Re-sends the request every 2 seconds of unscaled time, one check per frame, until the
		// info arrives or it becomes invalid.
		do {
			if((Time.unscaledTime - lastTime) > 2f) {
				this.SendRequestActionPointInfo();
				lastTime = Time.unscaledTime;
			}
			yield return null;
		} while(SingletonBehaviour<ActionPointManager>.Instance.LastSearchResult != ActionPointManager.SearchResult.Create
			&& this.IsValidActionPointInfo(hostId));
		// Success is decided solely by validity at exit, not by the reason the loop stopped.
		success.Set(this.IsValidActionPointInfo(hostId));
	}

	/// <summary>
	/// Valid only while connected, in a room, with the same host as at the start, and while the
	/// controller still reports a successful host action point creation.
	/// </summary>
	bool IsValidActionPointInfo(int hostId) {
		var existApInfo = this.Owner == null ? false : this.Owner.IsSuccessCreateHostActionPoint;
		var networkHostId = AlneTec.NormerelNetwork.host == null ?
			-1 : AlneTec.NormerelNetwork.host.ID;
		return AlneTec.NormerelNetwork.isConnect
			&& AlneTec.NormerelNetwork.inRoom
			&& networkHostId == hostId
			&& existApInfo;
	}

	/// <summary>
	/// Asks the host for its action point data; RecvActionPointInfo handles the answer.
	/// </summary>
	void SendRequestActionPointInfo() {
		this.RPC("RecvRequestActionPointInfo", MonobitTargets.Host,
			this.PlayerId);
	}

	/// <summary>
	/// Host side, which answers only if it knows the player and has itself created the action
	/// points.
	/// </summary>
	[MunRPC]
	void RecvRequestActionPointInfo(int playerId) {
		var needSend = this.Players.ContainsKey(playerId)
			&& ActionPointManager.Initialized
			&& SingletonBehaviour<ActionPointManager>.Instance.LastSearchResult == ActionPointManager.SearchResult.Create;
		if(needSend) {
			var cache = ActionPointCacheData.CreateOrDefault();
			// Nothing is sent when no cache can be built, leaving the requester to re-ask on its
			// next 2-second retry.
			if(cache == null) return;
			// Bundles the cache with the locations of all dynamic candidates, so the client can
			// rebuild the same set.
			var apData = new MapSendActionPointLocationList(
				cache,
				SingletonBehaviour<ActionPointManager>.Instance.DynamicCpSearcher.AllCandidates.Select(x => x.LatLon));
			MapParamConvert.ParamToBytes(apData, out var source, out var length);
			this.RPC("RecvActionPointInfo", this.GetMonobitPlayer(playerId),
				source, length);
		}
	}

	/// <summary>
	/// Hands the payload to a coroutine because applying it has to wait for game data.
	/// </summary>
	[MunRPC]
	void RecvActionPointInfo(byte[] source, int length) {
		var apData = MapParamConvert.BytesToParam<MapSendActionPointLocationList>(
			source, length);
		this.StartCoroutine(this.OnRecvHostActionPointInfo(apData));
	}

	/// <summary>
	/// Waits for game data, then applies the host's action points unless this peer created its own.
	/// </summary>
	IEnumerator OnRecvHostActionPointInfo(MapSendActionPointLocationList apData) {
		yield return new WaitWhile(()
			=> SingletonBehaviour<MapBody>.Instance.GameData == null);
		// A peer whose own search produced Create keeps its points and ignores the host's.
		if(SingletonBehaviour<ActionPointManager>.Instance.LastSearchResult == ActionPointManager.SearchResult.Create) {
			yield break;
		}
		// The cache is restored into quest data before SetHostActionPointInfo runs, which reads
		// that same quest data.
		MapBody.GetGameData().QuestData.RestoreCacheActionPoints(apData.ApCache);
		var uniqIdParam = new ActionPointDataHolder.Param(this.Owner);
		// Runs SetHostActionPointInfo through Observable.Start and waits for it as a coroutine;
		// the uniq-id parameter is built beforehand from the Owner.
		yield return Observable.Start(() => {
			SingletonBehaviour<ActionPointManager>.Instance.SetHostActionPointInfo(
				apData.ApCache, apData.Convert2Locations(), SingletonBehaviour<MapBody>.Instance.GameData.QuestData, uniqIdParam);
		}).StartAsCoroutine();
	}

	/// <summary>
	/// Tells everyone the host failed to create action points, which also ends
	/// WaitUntilRecvActionPointInfo loops with failure.
	/// </summary>
	public void SendFailedCreateHostActionPoint() {
		this.RPC("RecvFailedCreateHostActionPoint", MonobitTargets.All);
	}

	[MunRPC]
	void RecvFailedCreateHostActionPoint() {
		this.Owner.IsSuccessCreateHostActionPoint = false;
	}

	/// <summary>
	/// Sends replacement action point ids to the other peers.
	/// </summary>
	public void SendActionPointReplaceIds(MapSendReplaceActionPointIdList list) {
		MapParamConvert.ParamToBytes(list, out var param, out var length);
		this.RPC("RecvActionPointReplaceIds", MonobitTargets.Others, param, length);
	}

	/// <summary>
	/// Applied only by peers that have initialised action points and did not create their own.
	/// </summary>
	[MunRPC]
	void RecvActionPointReplaceIds(byte[] source, int length) {
		var list = MapParamConvert.BytesToParam<MapSendReplaceActionPointIdList>(
			source, length);
		if(ActionPointManager.Initialized
			 && SingletonBehaviour<ActionPointManager>.Instance.LastSearchResult != ActionPointManager.SearchResult.Create) {
			SingletonBehaviour<ActionPointManager>.Instance.RecvReplace(list);
		}
	}

	/// <summary>
	/// Shares this player's guide action point with the others.
	/// </summary>
	public void SendSetGuideActionPoint(int apUniqueId) {
		this.RPC(
			"RecvSetGuideActionPoint",
			PelnoTia.NormerelTargets.Others, apUniqueId, PlayerId);
	}

	/// <summary>
	/// Ignored when no MapGuideManager is running.
	/// </summary>
	[MunRPC]
	void RecvSetGuideActionPoint(int apUniqueId, int playerId) {
		if(SingletonBehaviour<MapGuideManager>.IsValid) {
			SingletonBehaviour<MapGuideManager>.Instance.SetGuideActionPoint(apUniqueId, playerId);
		}
	}

	/// <summary>
	/// Tells other peers that an action point was solved.
	/// </summary>
	public void SendMapActionSolve(int apUniqueId) {
		this.RPC(
			"RecvMapActionSolve",
			PelnoTia.NormerelTargets.Others,
			apUniqueId);
	}

	/// <summary>
	/// Marks it solved locally and refreshes missions, but only once game data and the manager
	/// exist.
	/// </summary>
	[MunRPC]
	void RecvMapActionSolve(int apUniqueId) {
		if(MapBody.GetGameData() != null && SingletonBehaviour<ActionPointManager>.IsValid) {
			SingletonBehaviour<ActionPointManager>.Instance.SolveMapActionFromMulti(apUniqueId);
			MapBody.GetGameData().UpdateMission(false);
		}
	}

	#region 動的アクションポイントの絨毯爆撃をホストにお願いする

	/// <summary>
	/// 動的アクションポイントを生成する。
	/// これ <see cref="RecvDynamicActionPointResult"/> が返る
	/// </summary>
	public void SendRequest2HostDynamicActionPointSpawn(
			MapDynamicCandidateSearchOption option, int sequenceNo) {
		MapParamConvert.ParamToBytes(option, out var parameter, out var length);
		this.RPC(
			"RecvRequestDynamicActionPointSpawn",
			PelnoTia.NormerelTargets.Host,
			parameter, length, this.PlayerId, sequenceNo);
	}

	/// <summary>
	/// 動的アクションポイントを生成処理。
	/// 呼ぶ元を URP <see cref="SendRequest2HostDynamicActionPointSpawn"/>
	/// </summary>
	[MunRPC]
	void RecvRequestDynamicActionPointSpawn(byte[] source, int length,
			int playerId, int sequenceNo) {
		// Host side of the dynamic spawn, which is made idempotent by the request's player and
		// sequence numbers.
		var option = MapParamConvert.
			BytesToParam<MapDynamicCandidateSearchOption>(source, length);
		// playerId, sequenceNo 同じエントリが存在する場合は以前の結果を送る
		var result = this.Owner.Storage.DynamicApSpawnResult.Contents.FirstOrDefault(
			x => x.identifier_.Equals(playerId, sequenceNo));
		// A repeated request is answered with the stored earlier result, so the same spawn is not
		// generated twice.
		if(result == null) {
			result = SingletonBehaviour<ActionPointManager>.Instance
				.DynamicActionPointSpawnForHost(option);
			// A failed spawn still produces a stored empty result, so the request gets an answer
			// and repeats hit the cache.
			if(result == null) {
				result = MapSendDynamicSpawnActionPointData.Empty();
			}
			// The stored result is stamped with the requester's identifier so later duplicates
			// match it.
			result.identifier_ = new MapSendRpcDataIdentifier(playerId, sequenceNo);
			this.Owner.Storage.DynamicApSpawnResult.Push(result);
		}
		// The result goes to Others, so every client, and not only the requester, receives it.
		this.SendDynamicActionPointSpawnResult(result);
	}

	/// <summary>ホストで動的アクションポイントの爆撃結果送信</summary>
	/// <param name="result"><paramref name="result"/>.identifier_ 
	/// は独自のシーケンス番号.</param>
	public void SendDynamicActionPointSpawnResult(MapSendDynamicSpawnActionPointData result) {
		// A result without a valid identifier gets this peer's PlayerId and the next RPC sequence
		// number, so receivers can still drop duplicates.
		if(!result.identifier_.IsValid) {
			result.identifier_ = new MapSendRpcDataIdentifier(
				this.PlayerId, MapBody.GetMultiCacheData().GetRpcSequenceNo());
		}
		MapParamConvert.ParamToBytes(result, out var parameters, out var length);
		this.RPC(
			"RecvDynamicActionPointResult",
			PelnoTia.NormerelTargets.Others,
			parameters, length);
	}

	/// <summary>ホストから動的アクションポイントの爆撃結果受信</summary>
	[MunRPC]
	void RecvDynamicActionPointResult(byte[] source, int length) {
		// Client side: drops results whose identifier is already stored, so each spawn is applied
		// once.
		var result = MapParamConvert.
			BytesToParam<MapSendDynamicSpawnActionPointData>(source, length);
		if(this.Owner.Storage.DynamicApSpawnResult.Contents.Any(x =>
			x.identifier_ == result.identifier_)) {
			return;
		}
		SingletonBehaviour<ActionPointManager>.Instance.N(x =>
			x.DynamicActionPointSpawnFromHostPlayer(result)
		);
		// Cleared before being stored, so later duplicate checks match only on the identifier.
		result.ClearContents();
		this.Owner.Storage.DynamicApSpawnResult.Push(result);
	}

	#endregion // 動的アクションポイントの絨毯爆撃をホストにお願いする

	/// <summary>
	/// Broadcasts a chat line to all peers, sender included.
	/// </summary>
	public void SendChatMessage(string monobitName, int playerIndex, string message) {
		this.RPC("RecvChatMessage", MonobitTargets.All, monobitName, playerIndex, message);
	}

	[MunRPC]
	void RecvChatMessage(string monobitName, int playerIndex, string message) {
		MultiChatLogs.ReceiveMessage(monobitName, playerIndex, message);
	}

	/// <summary>
	/// Called remotely by TellChatSelf and TellChatOthers to add a name to the chat log.
	/// </summary>
	[MunRPC]
	void RegisterChatMember(string monobitName, int masterId, string playerName) {
		//player:エントリデータではなく、今回接続するユーザデータ
		MultiChatLogs.RegisterMember(monobitName, masterId, playerName);
	}

	/// <summary>
	/// 新規プレイヤーからの依頼（その情報を教えてちょ）を受けて、
	/// 自分の（最初に渡された）ユーザ情報を、新規接続者（newPlayer）に知らせる。
	/// </summary>
	[MunRPC]
	void TellChatOthers(PelnoTia.NormerelPlayer newPlayer) {
		// Peers without SelfInfo do not answer the newcomer.
		var info = MultiChatLogs.SelfInfo;
		if(info != null) {
			//統合相手に知らせるとき、相手に対して行うので送信先指定のRPCを使う, newPlayer = 送信相手
			this.RPC("RegisterChatMember", newPlayer, info.myMonobitName_, info.myMasterId_, info.myPlayerName_);
		}
	}

	public void TellChatSelf(string monobitName, int masterId, string playerName) {
		//自分自身に、自分のプレイヤー情報を渡して、ログにユーザ名を登録
		this.RPC("RegisterChatMember", MonobitTargets.All, monobitName, masterId, playerName);
	}

	/// <summary>
	/// 新規プレイヤーの待ちうけ状態を作る。
	/// 既存ユーザにまわって、アカウント情報を送信する。
	/// </summary>
	public void RequestChatOthers() {
		//誰でもよいのでアカウント情報要求の通知を出す, myPlayer = 送信元
		this.RPC("TellChatOthers", MonobitTargets.Others, AlneTec.NormerelNetwork.player);
	}

	/// <summary>
	/// The cast keeps the whole array as one RPC argument.
	/// </summary>
	public void SendMissionIds(int[] indices) {
		this.RPC("RecvMissionIds", MonobitTargets.Others, (object)indices);
	}

	/// <summary>
	/// Host reply with the current main mission ids, sent only when the player is known and game
	/// data exists.
	/// </summary>
	void SendMissionIds(int playerId) {
		var cond = this.Players.ContainsKey(playerId)
			&& MapBody.GetGameData() != null;
		if(cond) {
			int[] mainMissions = MapBody.GetGameData().Missions.CurrentMainMissions
				.Select(m => m.Id).ToArray();
			this.RPC("RecvMissionIds", this.GetMonobitPlayer(playerId), (object)mainMissions);
		}
	}

	/// <summary>
	/// Queues the ids in the controller's Storage for later processing.
	/// </summary>
	[MunRPC]
	public void RecvMissionIds(int[] indices) {
		MapBody.GetMultiController().Storage.MissionIndices.Push(indices);
	}

	/// <summary>
	/// The enum is sent as an int and cast back on receipt.
	/// </summary>
	public void SendAddMissionRecordParam(MissionClearType type, int num) {
		this.RPC("RecvAddMissionRecordParam", MonobitTargets.Others, (int)type, num);
	}

	/// <summary>
	/// Adds the record value with false as its last argument, and does nothing when there is no
	/// game data.
	/// </summary>
	[MunRPC]
	void RecvAddMissionRecordParam(int type, int num) {
		if(MapBody.GetGameData() == null) return;
		MapBody.GetGameData().MissionRecord.AddRecordValue(
			(MissionClearType)type, num, false);
	}

	/// <summary>
	/// Sends free-mission change requests to the other peers.
	/// </summary>
	public void SendRequestChangeFreeMission2Others(
			MultiSendChangeFreeMissionList requests) {
		
		MapParamConvert.ParamToBytes(requests, out var parameter, out var length);
		this.RPC("RecvRequestChangeMission2Others", MonobitTargets.Others,
			parameter, length);
	}

	/// <summary>
	/// Applies the changes with false as the first argument; skipped without game data.
	/// </summary>
	[MunRPC]
	void RecvRequestChangeMission2Others(byte[] source, int length) {
		var requests = MapParamConvert.BytesToParam<MultiSendChangeFreeMissionList>(
			source, length);
		var gameData = MapBody.GetGameData();
		if(gameData == null) return;
		gameData.ChangeFreeMission(false, requests.requests_);
	}

	/// <summary>
	/// Sends the full free-mission record to the other peers.
	/// </summary>
	public void SendFreeMissionRecord(
			QuestMissionHolder.FreeMissionRecord freeMissions) {
		MapParamConvert.ParamToBytes(
			freeMissions, out var parameter, out var length);
		this.RPC("RecvFreeMissionRecord", MonobitTargets.Others,
			parameter, length);
	}

	/// <summary>
	/// Replaces the local free missions wholesale instead of merging them.
	/// </summary>
	[MunRPC]
	void RecvFreeMissionRecord(byte[] source, int length) {
		var freeMissions = MapParamConvert
			.BytesToParam<QuestMissionHolder.FreeMissionRecord>(source, length);
		var gameData = MapBody.GetGameData();
		if(gameData != null) {
			gameData.ReplaceFreeMissions(freeMissions);
		}
	}

	/// <summary>
	/// Marks this peer as restoring and asks the host to resend its state.
	/// </summary>
	public void SendRestoreDataRequest(bool comebackFromHome) {
		this.IsRestore = true;
		this.RPC("RecvRestoreDataRequest", MonobitTargets.Host, this.PlayerId, comebackFromHome);
	}

	/// <summary>
	/// Host side, which answers with game data, mission ids and region, in that order.
	/// </summary>
	[MunRPC]
	void RecvRestoreDataRequest(int playerId, bool comebackFromHome) {
		this.SendRestoreGameData(playerId);
		this.SendMissionIds(playerId);
		this.SendRegion(playerId);
		// The action point cache is sent only when the player is not returning from home.
		if(!comebackFromHome) {
			SendRestoreApCache(playerId);
		}
	}

	/// <summary>
	/// Pressing L at any time sends a restore request with comebackFromHome false.
	/// </summary>
	void Start() {
		this.UpdateAsObservable()
			.Where(x => Input.GetKeyDown(KeyCode.L))
			.Subscribe(_ => {
				this.SendRestoreDataRequest(false);
			});
	}

	/// <summary>
	/// Sends the Players table together with the undelivered drop history, which is null when there
	/// is no Owner.
	/// </summary>
	private void SendRestoreGameData(int playerId) {
		var source = new MapSendResoreData(
			this.Players, this.UnRecievedDropHistory);
		MapParamConvert.ParamToBytes(source, out var param, out var length);
		this.RPC("RecvResoreGameData", this.GetMonobitPlayer(playerId), param, length);
	}

	/// <summary>
	/// The cache may be null; the receiver decodes it with BytesToParamOrDefault.
	/// </summary>
	private void SendRestoreApCache(int playerId) {
		var cache = ActionPointCacheData.CreateOrDefault();
		MapParamConvert.ParamToBytes(cache, out var param, out var length);
		this.RPC("RecvRestoreApCache", this.GetMonobitPlayer(playerId), param, length);
	}
	
	/// <summary>
	/// Queues the cache, possibly null, for the controller to restore.
	/// </summary>
	[MunRPC]
	void RecvRestoreApCache(byte[] source, int length) {
		var cache = MapParamConvert.BytesToParamOrDefault<ActionPointCacheData>(
			source, length);
		this.Owner.Storage.RestoreApData.Push(cache);
	}

	/// <summary>
	/// Queues the restore data in Storage for the controller to apply.
	/// </summary>
	[MunRPC]
	void RecvResoreGameData(byte[] source, int length) {
		var resoreSource = MapParamConvert.BytesToParam<MapSendResoreData>(
			source, length);
		this.Owner.Storage.RestoreGameData.Push(resoreSource);
	}

	/// <summary>
	/// Generic request to the host; RecvRequest2Host maps the int back to a send method.
	/// </summary>
	public void SendRequest2Host(Request2Host type) {
		this.RPC("RecvRequest2Host", MonobitTargets.Host, (int)type, this.PlayerId);
	}

	/// <summary>
	/// Replies only to the requester, through the same per-player send methods that the restore
	/// path uses.
	/// </summary>
	[MunRPC]
	void RecvRequest2Host(int type, int playerId) {
		switch((Request2Host)type) {
			case Request2Host.CenterOfRegion: {
					this.SendRegion(playerId);
				}
				break;
			case Request2Host.MissionIndices: {
					this.SendMissionIds(playerId);
				}
				break;
			default: {
					//何もしない
				}
				break;
		}
	}

	/// <summary>
	/// Asks the host for its full Players table, identifying this peer by its network ID.
	/// </summary>
	public void SendRequestMapMonobitPlayerData() {
		this.RPC("RecvRequestMapMonobitPlayerData", MonobitTargets.Host,
			PlayerId, AlneTec.NormerelNetwork.player.ID);
	}

	/// <summary>
	/// Host side: replies with every known player entry, converted to send records.
	/// </summary>
	[MunRPC]
	void RecvRequestMapMonobitPlayerData(int senderPlayerId, int monobitPlayerId) {
		//送り先をプレイヤーにしているので、playerIdではなく、サーバーのプレイヤーIDから探す
		var self = AlneTec.NormerelNetwork.playerList.FirstOrDefault(p => p.ID == monobitPlayerId);
		// A snapshot of all entries is taken at this moment; later changes need another request.
		var data = new MapMultiMonobitPlayerDataList(
			this.Players.SelfOrEmpty()
				.Select(x => MapSendMonobitPlayerData.Create(x.Key, x.Value))
				.ToArray());
		MapParamConvert.ParamToBytes(data, out var parameters, out var length);
		this.RPC("RecvMapMonobitPlayerData", self, parameters, length);
	}

	/// <summary>
	/// The list is queued for the controller to merge.
	/// </summary>
	[MunRPC]
	void RecvMapMonobitPlayerData(byte[] source, int length) {
		var result = MapParamConvert.BytesToParam<MapMultiMonobitPlayerDataList>(
			source, length);
		//ゲームが終了したのにこの処理が走ってしまった場合は実行しない
		if(this.Owner != null && this.Owner.Storage != null) {
			this.Owner.Storage.MapMonobitPlayerDataList.Push(result);
		}
	}

	/// <summary>
	/// Proxy to the controller's drop history; the setter does nothing without an Owner.
	/// </summary>
	MapMultiSendUnRecievedDropHistory UnRecievedDropHistory {
		get => this.Owner ? this.Owner.UnRecievedDropHistory : null;
		set {
			if(this.Owner) this.Owner.UnRecievedDropHistory = value;
		}
	}

	/// <summary>
	/// 全員にマップアイテムを渡す
	/// </summary>
	public void SendAddMapItem(int itemId, int itemNum) {
		// Only items that IsSyncMapItem accepts are shared; all others stay local.
		if(MapMultiController.IsSyncMapItem(itemId)) {
			this.RPC(
				"RecvAddMapItem",
				MonobitTargets.Others,
				this.PlayerId,
				LoadUserData.Player.Name,
				itemId,
				itemNum);
		}
	}

	/// <summary>
	/// Adds the item locally and shows a notice naming the sender.
	/// </summary>
	[MunRPC]
	void RecvAddMapItem(int sendUserId, string sendUserName, int itemId, int itemNum) {
		// Nothing is added when there is no game data.
		MapBody.GetGameData().N(g => {
			var flag = g.AddItem(ItemType.MapItem, itemId, itemNum);
			if(MapMultiController.IsSyncMapItem(itemId)) {
				var itemName = MapBody.GetGameData().GetMapItem(itemId).N(item => item.Name);
				MapNotification.NotificateMulti(sendUserId, sendUserName,
					ItemType.MapItem, itemName, itemNum, flag);
			}
		});
	}

	/// <summary>
	/// 特定のプレイヤーにドロップアイテムなどを渡す
	/// </summary>
	public void SendAddReward(int sendPlayerId, Reward reward) {
		// Serialised first, so the same bytes serve either the direct send or the fallback
		// broadcast.
		MapParamConvert.ParamToBytes(reward, out var parameter, out var length);
		
		var playerData = this.GetMonobitPlayer(sendPlayerId);
		// プレイヤーがすでに離脱している場合は全員にドロップアイテムの受け渡しを送る
		if(playerData == null) {
			this.RPC("RecvUnSendDropItemHistory2All", MonobitTargets.All, sendPlayerId, parameter, length);
			return;
		}
		// Sent to the recipient only, with the sender's id and name for the notice.
		this.RPC("RecvAddReward", playerData, this.PlayerId, LoadUserData.Player.Name, parameter, length);
	}

	/// <summary>
	/// ドロップアイテム配布成功時の受け取り結果送信
	/// </summary>
	[MunRPC]
	void RecvAddReward(int sendUserId, string sendUserName, byte[] source, int length) {
		// One notice is shown per dropped item before the whole reward is added; the last notice
		// argument is true when that item is not at its maximum count.
		var reward = MapParamConvert.BytesToParam<Reward>(source, length);
		var gameData = MapBody.GetGameData();
		if(gameData != null) {
			// Notices are computed before AddItems, so the max-count check sees counts from before
			// this reward.
			foreach(var di in reward.ToDropItemList(true)) {
				MapNotification.NotificateMulti(sendUserId, sendUserName,
					di.Type, di.Name, di.Num, !LoadUserData.User.IsItemMaxNum(di.Type, di.Id));
			}
			// Skipped entirely, notices included, when there is no game data.
			gameData.AddItems(reward, false);
		}
	}

	/// <summary>
	/// 特定のプレイヤーがいなくなってしまった時に、全プレイヤーにドロップアイテムを記録する命令
	/// </summary>
	[MunRPC]
	void RecvUnSendDropItemHistory2All(int targetUseId, byte[] source, int length) {
		// ドロップアイテムの受け取り情報を記録する
		var reward = MapParamConvert.BytesToParam<Reward>(source, length);
		// Recorded only when a drop history exists on the controller.
		if(this.UnRecievedDropHistory != null) {
			this.UnRecievedDropHistory.AddRange(targetUseId, reward);
		}
	}

	/// <summary>
	/// ドロップアイテムを受け取ったプレイヤーが、
	/// 自分にドロップアイテムが配布されていないを判別するために、Map側でキャッシュしているハッシュテーブルから
	/// 受け取ったプレイヤーのハッシュ値を削除させる命令
	/// </summary>
	public void SendAckUnRecievedDropItemHistory() {
		// Broadcast to every peer so all copies of the history drop this player.
		this.RPC("RecvAckUnRecievedDropItemHistory", MonobitTargets.All, this.PlayerId);
	}

	/// <summary>
	/// Removes the sender from the local drop history, if one exists.
	/// </summary>
	[MunRPC]
	void RecvAckUnRecievedDropItemHistory(int playerId) {
		if(this.UnRecievedDropHistory != null) {
			this.UnRecievedDropHistory.Remove(playerId);
		}
	}
	
	/// <summary>
	/// Only synced map items affect the other peers' shop limits.
	/// </summary>
	public void SendAddShopLimitNum(ItemType itemType, int itemId, int itemNum) {
		if(itemType == ItemType.MapItem && MapMultiController.IsSyncMapItem(itemId)) {
			this.RPC(
				"RecvAddShopLimitNum",
				MonobitTargets.Others,
				(int)itemType,
				itemId,
				itemNum);
		}
	}

	/// <summary>
	/// The type travels as an int; nothing is applied without game data.
	/// </summary>
	[MunRPC]
	void RecvAddShopLimitNum(int type, int itemId, int itemNum) {
		var itemType = (ItemType)type;
		if(MapBody.GetGameData() != null) {
			MapBody.GetGameData().AddShopLimitNum(itemType, itemId, itemNum, false);
		}
	}

	#region スタンバイルーム同期

	/// <summary>
	/// スタンバイルーム用に同期しているデータに自身のデータを追加する
	/// </summary>
	public void SendJoinStandbyRoom(int apLocalVariableUniqId, int charaId) {
		// Asks the host to add this player to the standby room for an action point variable.
		this.RPC("RecvJoinStandbyRoom", MonobitTargets.Host, apLocalVariableUniqId, this.PlayerId, charaId);
	}

	/// <summary>
	/// Host side: creates the room entry on first use, then admits the player only when nobody
	/// holds a lock on that id.
	/// </summary>
	[MunRPC]
	void RecvJoinStandbyRoom(int apLocalVariableUniqId, int playerId, int charaId) {
		if(!this.StandbyRoomList.ContainsKey(apLocalVariableUniqId)) {
			this.StandbyRoomList.Add(apLocalVariableUniqId, new MapSendStandbyRoomList());
		}
		// isLocked is true when no player's lock id equals this id, and only then is the player
		// added.
		var isLocked = !this.Players.Any(p => p.Value.LockApLocalVariableUniqId == apLocalVariableUniqId);
		if(isLocked) {
			var sendStandbyRoomPlayerData = new MapSendStandbyRoomPlayerData { playerId_ = playerId, charaId_ = charaId };

			// isUpdate_ flags the room so the change can be picked up from the list.
			this.StandbyRoomList[apLocalVariableUniqId].isUpdate_ = true;
			this.StandbyRoomList[apLocalVariableUniqId].playerList_.Add(sendStandbyRoomPlayerData);
			this.SendStandbyRoomList(apLocalVariableUniqId);
		}
		
		//プレイヤーを検索
		var targetPlayer = GetMonobitPlayer(playerId);
		// The join result always goes back to the requester, even when the player was not added.
		this.RPC("RecvJoinStandbyRoomResult", targetPlayer, isLocked);
	}

	/// <summary>
	/// Stores the host's answer on the controller for the requester to read.
	/// </summary>
	[MunRPC]
	void RecvJoinStandbyRoomResult(bool result) {
		this.Owner.IsJoinStandbyRoomResult = result;
	}

	/// <summary>
	/// スタンバイルームから抜ける
	/// </summary>
	public void SendLeaveStandbyRoom(int apLocalVariableUniqid) {
		// Asks the host to remove this player from the standby room.
		this.RPC("RecvLeaveStandbyRoom", MonobitTargets.Host, apLocalVariableUniqid, this.PlayerId);
	}

	/// <summary>
	/// Host side, which does nothing if the room or the player is not found.
	/// </summary>
	[MunRPC]
	void RecvLeaveStandbyRoom(int apLocalVariableUniqid, int playerId) {
		if(this.StandbyRoomList.ContainsKey(apLocalVariableUniqid)) {
			var playerData = this.StandbyRoomList[apLocalVariableUniqid].playerList_
				.FirstOrDefault(d => d.playerId_ == playerId);
			if(playerData != null) {
				this.StandbyRoomList[apLocalVariableUniqid].isUpdate_ = true;
				// リストの先頭を削除する時は、開催者が抜ける場合
				if(playerData == this.StandbyRoomList[apLocalVariableUniqid].playerList_[0]) {
					// If the first player in the list leaves, the whole room is emptied, so the
					// remaining players are dropped with it.
					this.StandbyRoomList[apLocalVariableUniqid].playerList_.Clear();
				} else {
					this.StandbyRoomList[apLocalVariableUniqid].playerList_.Remove(playerData);
				}
				this.SendStandbyRoomList(apLocalVariableUniqid);
			}
		}
	}

	/// <summary>
	/// スタンバイルームにいるプレイヤーのリスト[全体]を送る
	/// </summary>
	public void SendStandbyRoomList(int apLocalVariableUniqId) {
		// Throws if the room id is absent, because the dictionary is indexed directly.
		MapParamConvert.ParamToBytes(this.StandbyRoomList[apLocalVariableUniqId], out var param, out var length);
		this.RPC("RecvStandbyRoomList", MonobitTargets.Others, apLocalVariableUniqId,param, length);
	}

	/// <summary>
	/// Replaces the local copy of the room list with the host's version.
	/// </summary>
	[MunRPC]
	void RecvStandbyRoomList(int apLocalVariableUniqId, byte[] source, int length) {
		var standbyRoomList = MapParamConvert.BytesToParam<MapSendStandbyRoomList>(source, length);
		this.StandbyRoomList[apLocalVariableUniqId] = standbyRoomList;
	}


	#endregion // スタンバイルーム同期

	/// <summary>
	/// Entry point for variable changes; the host applies them directly while other peers forward
	/// them.
	/// </summary>
	public void SendChangeVariableRequest2Host(int variableUniqId, ValueChangeData change) {
		// The host applies the change itself, because a request from it to itself is not needed.
		if(AlneTec.NormerelNetwork.isHost) {
			this.SendVariableChange2AllFromHost(variableUniqId, change);
			return;
		}
		MapParamConvert.ParamToBytes(change, out var parameter, out var length);
		this.RPC(
			"RecvChangeVariableRequest2Host",
			PelnoTia.NormerelTargets.Host,
			variableUniqId,
			parameter, length);
	}

	/// <summary>
	/// Host side of the forwarded change.
	/// </summary>
	[MunRPC]
	void RecvChangeVariableRequest2Host(int variableUniqId, byte[] source, int length) {
		var change = MapParamConvert.BytesToParam<ValueChangeData>(source, length);
		this.SendVariableChange2AllFromHost(variableUniqId, change);
	}

	/// <summary>
	/// Every change is resolved into a set or remove broadcast, and unknown types throw.
	/// </summary>
	private void SendVariableChange2AllFromHost(int variableUniqId, ValueChangeData change) {
		switch(change.type_) {
			case ValueChangeData.Type.Add:
				this.SendAddVariable2All(variableUniqId, change);
				break;
			case ValueChangeData.Type.Set:
				this.SendSetVariable2All(variableUniqId, change);
				break;
			case ValueChangeData.Type.Remove:
				this.SendRemoveVariable2All(variableUniqId, change);
				break;
			default:
				throw new NotImplementedException(
					"Change Action for {0} not implemented".Formats(change.type_));
		}
	}

	/// <summary>
	/// 多くのシーンでは加算された値が送信されるが、
	/// 稀に減算時に古い値を送信する時があるので、max を使っている。
	/// </summary>
	private void SendSetVariable2All(int variableUniqId, ValueChangeData change) {
		// A non-increasing value, such as before 5 and value 3, is sent as 3.
		int minSendValue = change.value_;
		// For an increase, the larger of the new value and the host's current value is sent.
		// Example: before 3, value 5, current 7 sends 7.
		if(minSendValue > change.before_) {
			minSendValue = Mathf.Max(minSendValue, this.GetVariableValueOrDefault(variableUniqId, change.id_));
		}
		this.SendSetVariable2All(variableUniqId, change.id_, minSendValue);
	}

	private void SendAddVariable2All(int variableUniqId, ValueChangeData change) {
		// Turns the relative change into an absolute set before sending, so receivers need no
		// starting value.
		change.type_ = ValueChangeData.Type.Set;
		// Example: before 4, add 3 becomes a set of 7, which then goes through the max rule of the
		// set path.
		change.value_ = change.before_ + change.value_;
		this.SendSetVariable2All(variableUniqId, change);
	}

	/// <summary>
	/// Removal needs only the key; the value fields are ignored.
	/// </summary>
	private void SendRemoveVariable2All(int variableUniqId, ValueChangeData change) {
		this.SendRemoveVariable(variableUniqId, change.id_);
	}

	/// <summary>
	/// A missing variable reads as 0, so the max rule then keeps the sent value.
	/// </summary>
	private int GetVariableValueOrDefault(int variableUniqId, string key) {
		var variable = this.GetVariable(variableUniqId);
		if(variable == null) return 0;
		return variable.GetValueOrDefault(key);
	}

	/// <summary>
	/// Applies locally first; only the host also broadcasts to the others.
	/// </summary>
	private void SendSetVariable2All(int variableUniqId, string key, int value) {
		// Called directly, not as an RPC, so the host's own state updates at once.
		this.RecvSetVariable(variableUniqId, key, value);
		// A non-host reaching this applies the set locally without broadcasting it.
		if(AlneTec.NormerelNetwork.isHost) {
			this.RPC("RecvSetVariable", MonobitTargets.Others,
				variableUniqId, key, value);
		}
	}

	/// <summary>
	/// Applies a set to the addressed variable with isMine false.
	/// </summary>
	[MunRPC]
	void RecvSetVariable(int variableUniqId, string key, int value) {
		var data = this.GetVariable(variableUniqId);
		if(data != null) {
			data.SetValue(key, value, isMine: false);
		}
		// Negative ids address the quest variable, whose changes can affect missions, so missions
		// are refreshed.
		if(variableUniqId < 0 && MapBody.GetGameData() != null) {
			MapBody.GetGameData().UpdateMission(false);
		}
	}

	/// <summary>
	/// Mirrors the set path: apply locally, then the host broadcasts.
	/// </summary>
	private void SendRemoveVariable(int variableUniqId, string key) {
		this.RecvRemoveVariable(variableUniqId, key);
		// The target is All, so the host receives its own removal as well.
		if(AlneTec.NormerelNetwork.isHost) {
			this.RPC("RecvRemoveVariable", MonobitTargets.All,
				variableUniqId, key);
		}
	}

	/// <summary>
	/// Removes the key with isMine false; an unknown variable is skipped.
	/// </summary>
	[MunRPC]
	void RecvRemoveVariable(int variableUniqId, string key) {
		var variable = this.GetVariable(variableUniqId);
		if(variable != null) {
			variable.RemoveVariable(key, isMine: false);
		}
	}

	/// <summary>
	/// Negative ids select the quest-wide variable, while other ids select an action point's
	/// variables.
	/// </summary>
	private VariableData GetVariable(int uniqId) {
		var gameData = MapBody.GetGameData();
		// Example: -1 returns QuestVariable, or null when there is no game data.
		if(uniqId < 0) {
			return gameData == null ? null : gameData.QuestVariable;
		}
		// Without an ActionPointManager, every non-negative id resolves to null.
		if(!SingletonBehaviour<ActionPointManager>.IsValid) return null;
		var apVariable = SingletonBehaviour<ActionPointManager>.Instance.GetVariableOrDefault(uniqId);
		return apVariable == null ? null : apVariable.Variables;
	}
}
