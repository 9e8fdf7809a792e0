using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelnoTia.Extensions;
using AlneTec;
using App.Serialization;


namespace PelnoTia
{
	/// <summary>
	/// 各プレイヤーを一位に表現するクラス。
	/// </summary>
	public class NormerelPlayer
	{	
		/// <summary>
		/// プレイヤー名。
		/// </summary>
		private string m_nameField;

		/// <summary>
		/// ローカルプレイヤーかどうか。
		/// </summary>
		public readonly bool isLocal;

		/// <summary>
		/// ユーザー任意のオブジェクト。
		/// </summary>
		public object TagObject;
		
		private int m_actorID = -1;

		/// <summary>
		/// Creates Player "wrapper" and enqueues it to the player list instance.
		/// </summary>
		public NormerelPlayer(bool isLocal, int playerID, string name)
		{
            this.customParameters = new System.Collections.Hashtable();
			this.isLocal = isLocal;
			this.m_actorID = playerID;
			this.m_nameField = name;
		}

		/// <summary>
		/// Creates Player "wrapper" and enqueues it to the player list instance.
		/// </summary>
		protected internal NormerelPlayer(bool isLocal, int playerID, Hashtable parameters)
		{
            this.customParameters = new System.Collections.Hashtable();
			this.isLocal = isLocal;
			this.m_actorID = playerID;

			UpdateCacheParameters(parameters);
		}

		/// <summary>
		/// Player ID。
		/// </summary>
		public int ID
		{
			get { return this.m_actorID; }
			set { this.m_actorID = value; }
		}

		/// <summary>
		/// プレイヤー名。
		/// </summary>
		public string name
		{
			get { return this.m_nameField; }

			set
			{
				if (!this.isLocal) return;
				// Only the local player can be renamed; empty or unchanged names are ignored, so
				// no network name update is sent.
				if (string.IsNullOrEmpty(value) || value.Equals(this.m_nameField)) return;			// 名前の変更は無視される(空文字か同じ文字)

				this.m_nameField = value;

				AlneTec.NormerelNetwork.playerName = value;
			}
		}

		/// <summary>
		/// ホストかどうか。
		/// </summary>
		public bool isHost
		{
			get { return (NetworkCore.Peer == null) ? false : (NetworkCore.Peer.GetHostId() == this.m_actorID); }
		}

		/// <summary>
		/// ユーザー任意プレイヤーパラメータテーブル。
		/// </summary>
		public System.Collections.Hashtable customParameters { get; internal set; }

		/// <summary>
		/// ユーザー任意プレイヤーパラメータテーブル。
		/// </summary>
		public Hashtable allParameters
		{
			get
			{
				var _table = new Hashtable();
				_table.Merge(customParameters);
				// Key 255 carries the player name and overwrites any custom entry stored under
				// that byte key.
				_table[(byte)255] = name;

				return _table;
			}
		}

		/// <summary>
		/// 比較メソッドのオーバーライド。
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			var pp = obj as NormerelPlayer;

			if (pp == null)
			{
				return false;
			}

			// Identity is the player ID only, consistent with GetHashCode.
			return pp.ID == this.ID;
		}

		/// <summary>
		/// ハッシュコードを返します。
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return this.ID;
		}

		protected internal void SetCustomParameters(Hashtable parametersToSet, Hashtable expectedValues = null, bool webForward = false)
		{
			if (parametersToSet == null || parametersToSet.Count == 0)
			{
				return;
			}

			var customSendParameters = parametersToSet.ToStringTable();
			var expectedCustomParameter = expectedValues == null
					? null
					: expectedValues.ToStringTable();
			// Without expected values (compare-and-set), the local cache is updated right away;
			// with them, the update waits for the server result.
			var notNeedWebForward = expectedCustomParameter == null || expectedCustomParameter.Count == 0;

			// Player IDs of 0 or below (offline or unassigned) are never sent; only the local
			// cache is updated.
			var isSendAble = m_actorID > 0 && AlneTec.NormerelNetwork.offline == false;

			if (isSendAble && NetworkCore.Peer != null)
			{
				((IOperationSender)NetworkCore.Peer).OpSetPlayerParameters(this.m_actorID, customSendParameters,
						true, true, expectedCustomParameter, webForward);
			}

			if (!isSendAble || notNeedWebForward)
			{
				this.UpdateCacheParameters(customSendParameters);
                MultiplayerPeer.NotifyAllBehaviours(NormerelNetworkingMessage.OnNormerelPlayerParametersChanged, new object[] { this, customSendParameters });
			}
		}

		/// <summary>
		/// ID指定でNormerelPlayerを取得する
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public NormerelPlayer Get(int id)
		{
			return NormerelPlayer.Find(id);
		}

		/// <summary>
		/// Gets this player's next 
		/// </summary>
		/// <returns></returns>
		public NormerelPlayer GetNext()
		{
			return GetNextFor(this.ID);
		}

		/// <summary>
		/// Gets the next player after the indicated player, as this list is ordered by Player.ID
		/// </summary>
		/// <param name="currentPlayer">The player for which the next is being needed.</param>
		/// <returns></returns>
		public NormerelPlayer GetNextFor(NormerelPlayer currentPlayer)
		{
			if (currentPlayer == null) return null;
			return GetNextFor(currentPlayer.ID);
		}

		/// <summary>
		/// Gets the next player after the indicated player, as this list is ordered by Player.ID
		/// </summary>
		/// <returns></returns>
		public NormerelPlayer GetNextFor(int currentPlayerId)
		{
			if (currentPlayerId < 1)
			{
				return null;
			}

			if (NetworkCore.Peer == null)
			{
				return null;
			}

			var playersById = new Dictionary<int, NormerelPlayer>(NetworkCore.Peer.PlayerList.Length);
			if (playersById == null)
			{
				return null;
			}

			for (int newKey = 0; newKey < NetworkCore.Peer.PlayerList.Length; ++newKey)
			{
				playersById[NetworkCore.Peer.PlayerList[newKey].ID] = NetworkCore.Peer.PlayerList[newKey];
			}

			// Throws KeyNotFoundException if the ID is not in the player list.
			NormerelPlayer currentPlayer = playersById[currentPlayerId];
			var currentPair = new KeyValuePair<int, NormerelPlayer>(currentPlayerId, currentPlayer);

			var orderedPlayersById = playersById.OrderBy((p) => p.Key);
			var orderedList = orderedPlayersById.ToList();

			var indexOfPlayer = orderedList.IndexOf(currentPair);
			var playerCount = orderedPlayersById.Count();

			// The last player by ID wraps around to the first player.
			if (indexOfPlayer == playerCount - 1)
			{
				return orderedList.ElementAt(0).Value;
			}

			return orderedList.ElementAt(indexOfPlayer + 1).Value;
		}

		protected internal int SetID(int actorID)
		{
			var oldID = this.m_actorID;
			this.m_actorID = actorID;
			return oldID;
		}
		
		/// <summary>
		/// プレイヤー情報を文字列表示する
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (String.IsNullOrEmpty(this.name))
			{
				return string.Format("#{0:00}{1}", this.ID, this.isHost ? "(master)" : string.Empty);
			}

			return string.Format("'{0}'{1}", this.name, this.isHost ? "(master)" : string.Empty);
		}

		/// <summary>
		/// プレイヤーID検索
		/// </summary>
		/// <param name="ID">プレイヤーID</param>
		/// <returns>見つかったプレイヤー</returns>
		public static NormerelPlayer Find(int ID)
		{
			if (NetworkCore.Peer == null)
			{
				return null;
			}

			return NetworkCore.Peer.FindPlayer(ID);
		}
		
		internal void UpdateCacheParameters(System.Collections.Hashtable playerParameters)
		{
			if (playerParameters == null || playerParameters.Count == 0)
			{
				return;
			}

			// Hashtable.Equals is reference equality, so this only skips merging a table into
			// itself.
			if (this.customParameters.Equals(playerParameters))
			{
				return;
			}

			// The name is taken from key 255 when present; otherwise the current name is kept.
			this.m_nameField = playerParameters.GetEventData<string>((byte)255, this.m_nameField);

			this.customParameters.MergeStringKeys(playerParameters);
			// Null values act as deletions: after merging, any key whose value is null is removed.
			this.customParameters.RemoveNullValue();
		}
	}
}
