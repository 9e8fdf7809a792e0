using System;
using System.Reflection;
using UnityEngine;
using PelnoTia;
using AlneTec;
using App.Serialization;

namespace AlneTec
{
	public class NormerelNetworkSub : NetworkCore
	{
        /// <summary>
        /// Get sync status.
        /// </summary>
        /// <returns>Send to all clients in room if true.</returns>
        public static bool GetAutomaticallySyncScene()
		{
			return AutoSyncScene;
		}

		/// <summary>
		/// Set sync status.
		/// </summary>
		/// <param name="isAutomaticallySyncScene">Send to all clients in room if true.</param>
		/// <param name="activeSceneBuildIndex">Scene index number.</param>
		/// <param name="activeSceneName">Scene name(used only debug information).</param>
		public static void SetAutomaticallySyncScene(bool isAutomaticallySyncScene, int activeSceneBuildIndex, string activeSceneName)
		{
			AutoSyncScene = isAutomaticallySyncScene;
			SyncSceneBuildIndex = activeSceneBuildIndex;
			SyncSceneName = activeSceneName;

			// Applies the scene immediately only when already in a room; otherwise
			// LoadLevelIfSynced applies it later.
			if (AutoSyncScene && NormerelNetwork.room != null && Peer != null)
			{
				Peer.LoadSceneIfNeeded(SyncSceneBuildIndex, SyncSceneName);
			}
		}


		/// <summary>
		/// Check the MonoBehaviour method exist in any class.
		/// </summary>
		/// <param name="component">Indicate the inspecting class.</param>
		/// <param name="methodType">Method name.</param>
		/// <param name="info">見つかったメソッドの情報。</param>
		/// <returns>Return true if method exist.</returns>
		public static bool GetMethod<T>(Component component, string methodType, out MethodInfo info)
		{
			info = null;

			if (string.IsNullOrEmpty(methodType))
			{
				return false;
			}

			// Matches by name only, so with overloads the first match returned by reflection wins;
			// static methods are never found.
			var methods = GetMarkedMethods(component.GetType(), null);

			foreach (var method in methods)
			{
				if (method.Name.Equals(methodType))
				{
					info = method;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 自動同期が有効な場合に、マスタークライアントが切り替えたシーンを、
		/// このクライアントに対しても展開する。
		/// </summary>
		internal static void LoadLevelIfSynced()
		{
			if (AutoSyncScene)
			{
				Peer.LoadSceneIfNeeded(SyncSceneBuildIndex, SyncSceneName);
			}
		}

	}




}
