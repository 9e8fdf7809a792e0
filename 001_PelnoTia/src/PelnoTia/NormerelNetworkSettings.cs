/*
 * Loads the server and authentication settings assets from Resources and stores them in the static
 * fields shared with SettingsBase, so NetworkCore reads the same objects through SettingsBase
 * getters. The loading sits in this type's static constructor, so it runs on first use of a member
 * of this class, not of SettingsBase alone.
 */
using UnityEngine;
using PelnoTia;
using System.Security.Cryptography;
using App.Serialization;

namespace PelnoTia
{
	public class NormerelNetworkSettings : SettingsBase
	{
		static NormerelNetworkSettings()
		{
			SetServerSettings(GetServerSettings());
			SetAuthCodeSettings(GetAuthCodeSettings());
		}

		public static ServerSettings NormerelServerSettings
		{
			get
			{
				return GetCurrentServerSettings();
			}

			set
			{
				SetServerSettings(value);
			}
		}

		public static AuthenticationCode NormerelAuthIdSettings
		{
			get
			{
				return GetCurrentAuthCodeSettings();
			}

			set
			{
				SetAuthCodeSettings(value);
			}
		}

		/// <summary>
		/// サーバー設定パスを指します。
		/// </summary>
		public static string GetServerSettingsPath()
		{
			return GetServerSettingsPath2();
		}

		/// <summary>
		/// 認証コード設定パスを指します。
		/// </summary>
		public static string GetAuthCodeSettingsPath()
		{
			return GetAuthCodeSettingsPath2();
		}

		/// <summary>
		///  認証コード暗号化メソッド
		/// </summary>
		/// <param name="authId"></param>
		public static string Encrypt(string authId)
		{
			// A null id gives an empty string instead of reaching Encrypt2, and Decrypt does the
			// same on its side.
			return authId != null ? Encrypt2(authId) : string.Empty;
		}

		/// <summary>
		/// 認証コード復号化メソッド
		/// </summary>
		/// <param name="authId"></param>
		public static string Decrypt(string authId)
		{
			return authId != null ? Decrypt2(authId) : string.Empty;
		}

		internal static ServerSettings GetServerSettings()
		{
			// The `as` cast yields null when the asset is missing or of another type; a null
			// server setting makes NetworkCore's CanStartConnecting return false.
			return (Resources.Load(GetServerSettingsResource(), typeof(ServerSettings)) as ServerSettings);
		}

		internal static AuthenticationCode GetAuthCodeSettings()
		{
			return (Resources.Load(GetAuthCodeResource(), typeof(AuthenticationCode)) as AuthenticationCode);
		}
	}

}
