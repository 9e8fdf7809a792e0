/*
 * Adapts the protocol client to the peer in two directions. Each IServerClock callback override
 * passes its arguments unchanged to one abstract method that the derived peer implements. Each
 * IOperationSender member turns a peer request into an IServerClock operation such as CreateRoom,
 * ForceJoinRoom or SendEventToGroup. Room requests fall back to a default RoomSettings when none
 * is given. Outgoing events are byte-keyed dictionaries holding the event code under 244 and the
 * sender's player id under 254.
 */
using System.Collections;
using System.Collections.Generic;
using App.Serialization;
using PelnoTia;

namespace mun
{
    /// <summary>
    /// Joins the protocol client IServerClock to MultiplayerPeer: the IServerClock callbacks
    /// arrive at the Handle methods, and the peer's operations go out through IServerClock.
    /// </summary>
    internal abstract class MunClient : IServerClock, IOperationSender
    {
        /// <summary>
        /// SendMrsMethods calls this directly. A result passed there is handled at once on the
        /// caller's thread and never goes over the network.
        /// </summary>
        public abstract void HandleResponse(MrsMethods response);

        public abstract void HandleStatusChange(StatusCode status);

        public abstract void HandleEvent(MessageData message);

        public abstract void HandleRpcCode(byte code, object[] data);

        /// <summary>
        /// Gets OnBinaryRpc's arguments in the same order: view id, argument array, then the raw
        /// bytes.
        /// </summary>
        public abstract void RouteVoiceData(int viewId, object[] data, byte[] payload);

        public abstract void ApplyViewUpdate(object[] data, NormerelPlayer sender, int timeStamp, short prefix);

        /// <summary>
        /// Receives the id from OnHostIdChanged unchanged.
        /// </summary>
        public abstract void ChangeHost(int newHostId);

        public override void SendMrsMethods(MrsMethods methods)
        {
            this.HandleResponse(methods);
        }

        public override void OnMessageReceived(MessageData messageData)
        {
            this.HandleEvent(messageData);
        }

        public override void OnStatusChanged(StatusCode statusCode)
        {
            this.HandleStatusChange(statusCode);
        }

        public override void OnRpcWithArgs(byte method, object[] parameters)
        {
            this.HandleRpcCode(method, parameters);
        }

        public override void OnBinaryRpc(int viewId, object[] parameters, byte[] data)
        {
            this.RouteVoiceData(viewId, parameters, data);
        }

        /// <summary>
        /// A view stream bundle entry: viewId carries the bundle's timestamp and rpcName its level
        /// prefix (SendHashtableRpc writes them in those places).
        /// </summary>
        public override void OnRemoteCall(object[] parameters, NormerelPlayer sender, int viewId, short rpcName)
        {
            this.ApplyViewUpdate(parameters, sender, viewId, rpcName);
        }

        public override void OnHostIdChanged(int hostId)
        {
            this.ChangeHost(hostId);
        }

        public override void OnConnectionClosed()
        {
            // Goes through the virtual Disconnect, so a derived override also runs when the
            // transport closes the connection.
            this.Disconnect();
        }

        /// <summary>
        /// Closes every session, restores the state held before Connect and reports the
        /// disconnect.
        /// </summary>
        public virtual void Disconnect()
        {
            // Closes the room session, then the proxy session, then the resolver session. The
            // proxy session's Disconnect does nothing when it has no connection, so it is safe to
            // call even if that session was never opened.
            MunClientSessionToRoomServer.Disconnect();
            MunClientSessionToProxyServer.Disconnect();
            MunClientSessionToResolverServer.Disconnect();
            // Reset runs before the status change, so handlers of StatusCode.Disconnect see the
            // cleared state rather than the old session's.
            this.ResetState();
            this.OnStatusChanged(StatusCode.Disconnect);
        }

        /// <summary>
        /// Creates the room of the request; a request without settings uses the defaults.
        /// </summary>
        public virtual bool SendConnectRequest(ConnectRequest request)
        {
            // With no settings the room gets maxPlayers 0 (no limit), visible, open, an empty
            // parameter table and no lobby-listed keys.
            RoomSettings settings = request.RoomSettings ?? new RoomSettings();
            this.CreateRoom(request.RoomName, settings.maxPlayers, settings.isVisible, settings.isOpen, request.Lobby, settings.roomParameters, settings.lobbyParameters);
            // True only means the request was handed to CreateRoom, not that the room exists.
            return true;
        }

        /// <summary>
        /// Joins the named room; with CreateIfNotExists the server creates it when missing.
        /// </summary>
        public virtual bool SendJoinRequest(ConnectRequest request)
        {
            // ForceJoinRoom needs the full settings in case it has to create the room. A plain
            // JoinRoom sends only the name, so RoomSettings and Lobby are not used on that path.
            if (request.CreateIfNotExists)
            {
                RoomSettings settings = request.RoomSettings ?? new RoomSettings();
                this.ForceJoinRoom(request.RoomName, settings.maxPlayers, settings.isVisible, settings.isOpen, request.Lobby, settings.roomParameters, settings.lobbyParameters);
            }
            else
            {
                this.JoinRoom(request.RoomName);
            }
            return true;
        }

        /// <summary>
        /// Joins a room the server picks by the request's filters.
        /// </summary>
        public virtual bool SendAuthRequest(AuthRequest request)
        {
            this.JoinRandomRoom(request.ExpectedMaxPlayers, request.MatchingType, request.Lobby, request.LobbyFilter, request.ExpectedParameters);
            return true;
        }

        public virtual bool StartPlayerSearch(string[] playerNames)
        {
            // Returns as soon as the names are handed on. The results come back separately,
            // through MASTER_SEARCHPLAYERSRESULT and OnSearchPlayersResponse in the proxy session.
            this.SearchPlayers(playerNames);
            return true;
        }

        /// <summary>
        /// Sends a player's parameters to everyone else as event 253: {253 player id, 251
        /// parameters}.
        /// </summary>
        protected internal bool SendPlayerParameters(int playerId, Hashtable parameters, bool reliable, bool sequence, Hashtable expectedValues, bool webForward)
        {
            byte eventCode = 253;
            // The event body from PlayerParametersEvent repeats the code 253 under key 244 and
            // adds the sender's id under 254.
            return this.SendEventToGroup(false, eventCode, PlayerParametersEvent(playerId, parameters), reliable, sequence);
        }

        /// <summary>
        /// Interest groups are filtered where the streams arrive (MultiplayerPeer.ActiveGroups);
        /// the room server keeps no group subscriptions, so there is nothing to send.
        /// </summary>
        protected internal void AddInterestGroups(byte[] groups, bool reliable, bool sequence)
        {
        }

        /// <summary>
        /// Leaving a group: as with joining one, nothing goes to the server.
        /// </summary>
        protected internal void RemoveInterestGroups(byte[] groups, bool reliable, bool sequence)
        {
        }

        /// <summary>
        /// Room properties: the host id (key 248) moves the host on the room server, the other
        /// keys update the room parameters. Expected values are not checked.
        /// </summary>
        protected internal bool UpdateRoomProperties(Hashtable properties, Hashtable expectedProperties, bool webForward)
        {
            if (properties == null)
            {
                return false;
            }
            // Works on a copy, so removing key 248 below leaves the caller's table untouched.
            Hashtable roomParameters = new Hashtable(properties);
            // Only a boxed int counts as the host id. A byte or long under 248 stays in the table
            // and is sent as an ordinary room parameter. Example: {248: 5, "map": "a"} gives
            // UpdateHostId(5) and then UpdateRoomParameters({"map": "a"}).
            if (roomParameters[(byte)248] is int)
            {
                this.UpdateHostId((int)roomParameters[(byte)248]);
                roomParameters.Remove((byte)248);
            }
            // With the host id as the only key, for example {248: 3}, just UpdateHostId(3) runs
            // and no parameter update is sent.
            if (roomParameters.Count > 0)
            {
                this.UpdateRoomParameters(roomParameters);
            }
            // A null table is the only case that returns false. True says nothing about whether
            // the server accepted the change.
            return true;
        }

        private Dictionary<byte, object> PlayerParametersEvent(int playerId, Hashtable parameters)
        {
            Dictionary<byte, object> parameter = new Dictionary<byte, object>();
            // Player parameter events put the player id under 253 and the table under 251.
            // RaiseEvent uses 245 for its payload instead, and key 244 lets receivers tell the two
            // bodies apart.
            parameter[(byte)244] = (byte)253;
            parameter[(byte)253] = playerId;
            parameter[(byte)251] = parameters;
            // The sender id is read from NormerelNetwork.player each time an event is built.
            parameter[(byte)254] = AlneTec.NormerelNetwork.player.ID;
            return parameter;
        }

        private bool RaiseEvent(byte eventCode, object eventData, bool reliable, SendOptions options)
        {
            Dictionary<byte, object> parameter = new Dictionary<byte, object>();
            parameter[(byte)244] = eventCode;
            parameter[(byte)245] = eventData;
            parameter[(byte)254] = AlneTec.NormerelNetwork.player.ID;
            // Explicit target ids take precedence: each target gets its own SendEventToPlayer and
            // TargetGroup is ignored. An empty TargetIds array falls through to the group path.
            if (options != null && options.TargetIds != null && options.TargetIds.Length > 0)
            {
                bool sent = true;
                foreach (int targetId in options.TargetIds)
                {
                    // The &= keeps looping after a failure, so later targets are still tried. For
                    // targets {2, 5}, where only the send to 5 fails, both sends run and the
                    // method returns false.
                    sent &= this.SendEventToPlayer(false, targetId, eventCode, parameter, reliable, true);
                }
                return sent;
            }
            if (options != null)
            {
                // Key 246 is added only on the group path and only when options is given. With
                // null options the event goes to the group without a group key.
                parameter[(byte)246] = (byte)options.TargetGroup;
            }
            return this.SendEventToGroup(false, eventCode, parameter, reliable, true);
        }

        bool IOperationSender.OpSetPlayerParameters(int playerId, Hashtable parameters, bool reliable, bool sequence, Hashtable expectedValues, bool webForward)
        {
            return this.SendPlayerParameters(playerId, parameters, reliable, sequence, expectedValues, webForward);
        }

        bool IOperationSender.JoinLobby(LobbyInfo lobby)
        {
            // LobbyInfo.Default sends an empty name with LobbyKind.Default.
            this.JoinLobby(lobby.Name, lobby.Kind);
            return true;
        }

        bool IOperationSender.LeaveLobby()
        {
            this.LeaveLobby();
            return true;
        }

        bool IOperationSender.LeaveRoom()
        {
            this.LeaveRoom();
            return true;
        }

        bool IOperationSender.SendStream()
        {
            // The cast requires the concrete instance to be a MultiplayerPeer; otherwise it throws
            // InvalidCastException.
            return ((MultiplayerPeer)this).SendObjectStreams();
        }

        bool IOperationSender.SendEvent(byte eventCode, object eventData, bool reliable, SendOptions options)
        {
            return this.RaiseEvent(eventCode, eventData, reliable, options);
        }

        /// <summary>
        /// OpRaiseEvent and SendEvent take the same RaiseEvent path, so they behave the same.
        /// </summary>
        bool IOperationSender.OpRaiseEvent(byte eventCode, object eventData, bool reliable, SendOptions options)
        {
            return this.RaiseEvent(eventCode, eventData, reliable, options);
        }

        bool IOperationSender.SetRoomProperties(Hashtable properties, Hashtable expectedProperties, bool webForward)
        {
            return this.UpdateRoomProperties(properties, expectedProperties, webForward);
        }

        void IOperationSender.SendRpcWithArgs(bool isBuffered, bool reliable, bool sequence, NormerelTargets target, int[] targetPlayers, byte methodNum, params object[] parameters)
        {
            this.SendRpcWithArgs(isBuffered, reliable, sequence, target, targetPlayers, methodNum, parameters);
        }

        void IOperationSender.SendTargetedRpc(bool isBuffered, bool reliable, bool sequence, int senderId, int targetId, byte methodNum, params object[] parameters)
        {
            this.SendTargetedRpc(isBuffered, reliable, sequence, senderId, targetId, methodNum, parameters);
        }

        void IOperationSender.SendHashtableRpc(bool isBuffered, bool reliable, bool sequence, int senderId, NormerelTargets target, int[] targetPlayers, Hashtable streams)
        {
            this.SendHashtableRpc(isBuffered, reliable, sequence, senderId, target, targetPlayers, streams);
        }

        bool IOperationSender.SendPlayerParametersTo(int playerId, int targetId, Hashtable parameters, bool reliable, bool sequence, Hashtable expectedValues, bool webForward)
        {
            byte eventCode = 253;
            // Builds the same body as SendPlayerParameters but sends it to one player and passes
            // on the caller's sequence flag.
            return this.SendEventToPlayer(false, targetId, eventCode, PlayerParametersEvent(playerId, parameters), reliable, sequence);
        }
    }
}
