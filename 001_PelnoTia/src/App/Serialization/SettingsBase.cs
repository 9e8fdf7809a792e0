using System;
using UnityEngine;
using System.Text;
using PelnoTia;
using System.Security.Cryptography;
using System.ComponentModel;

namespace App.Serialization
{
	/// <summary>
	/// 基本設定管理クラス。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]  	
	public class SettingsBase
	{
		protected internal static PelnoTia.ServerSettings CurrentServerSettings;
		protected internal static PelnoTia.AuthenticationCode CurrentAuthCode;

		// 既定のサーバーアドレス。
		internal static string DefaultServerAddress = Private.PrivateClass.d();
		// サーバー接続ポート
		internal static ushort DefaultServerPort = 50004;


		// サーバー設定リソース名。
		internal static string ServerSettingsResource = Private.PrivateClass.E();
		// サーバー設定ファイルパス。
		internal static string ServerSettingsPath = Private.PrivateClass.e() + ServerSettingsResource + Private.PrivateClass.F();

		// 認証設定リソース名。
		internal static string AuthCodeResource = Private.PrivateClass.f();
		// 認証設定ファイルパス。
		internal static string AuthCodeSettingsPath = Private.PrivateClass.e() + AuthCodeResource + Private.PrivateClass.F();

		/// <summary>
		/// 暗号化、復号化で使用する初期化ベクトル
		/// </summary>
		internal static string EncryptionIv = Private.PrivateClass.G();
		/// <summary>
		/// 暗号化、復号化で使用する鍵
		/// </summary>
		internal static string EncryptionKey = Private.PrivateClass.g();


		internal static void SetServerSettings(PelnoTia.ServerSettings setting)
		{
			CurrentServerSettings = setting;
		}

		internal static PelnoTia.ServerSettings GetCurrentServerSettings()
		{
			return CurrentServerSettings;
		}

		internal static void SetAuthCodeSettings(PelnoTia.AuthenticationCode code)
		{
			CurrentAuthCode = code;
		}

		internal static PelnoTia.AuthenticationCode GetCurrentAuthCodeSettings()
		{
			return CurrentAuthCode;
		}

		internal static string GetServerSettingsResource()
		{
			return ServerSettingsResource;
		}

		internal static string GetServerSettingsPath2()
		{
			return ServerSettingsPath;
		}

		internal static string GetAuthCodeResource()
		{
			return AuthCodeResource;
		}

		internal static string GetAuthCodeSettingsPath2()
		{
			return AuthCodeSettingsPath;
		}

		internal static string Encrypt2(string plainText)
		{
			// Rijndael with 256-bit key and block, CBC, zero padding (Rijndael256). Zero padding
			// means trailing zero bytes of the plaintext are lost on decrypt; Encrypt2 and Decrypt2
			// must keep matching settings. The UTF-8 byte length of the key and IV strings must
			// each be exactly 32 bytes, or the cipher throws.
			byte[] key = new byte[0];
			byte[] iv = new byte[0];

			key = System.Text.Encoding.UTF8.GetBytes(EncryptionKey);
			iv = System.Text.Encoding.UTF8.GetBytes(EncryptionIv);

			//文字列をByte型配列に変換
			byte[] encrypt = System.Text.Encoding.UTF8.GetBytes(plainText);

			//Byte配列を暗号化
			byte[] encrypted = Rijndael256(true, key, iv, encrypt);

			//byte配列列をBase64エンコードした文字列に変換
			return System.Convert.ToBase64String(encrypted);
		}

		internal static string Decrypt2(string cipherText)
		{
			byte[] key = new byte[0];
			byte[] iv = new byte[0];

			key = System.Text.Encoding.UTF8.GetBytes(EncryptionKey);
			iv = System.Text.Encoding.UTF8.GetBytes(EncryptionIv);

			//文字列をByte型配列に変換
			byte[] encrypted = System.Convert.FromBase64String(cipherText);

			//Byte配列を平文に復号化
			byte[] decrypt = Rijndael256(false, key, iv, encrypted);

			//Byte配列列をUTF8でエンコードした文字列に変換
			return System.Text.Encoding.UTF8.GetString(decrypt).TrimEnd('\0');
		}

		/// <summary>
		/// Rijndael with a 256-bit block in CBC mode; .NET's Rijndael supports only 128-bit
		/// blocks, so BouncyCastle's engine runs it. Encrypting pads the data with zero bytes to
		/// whole blocks; decrypting keeps the padding, as PaddingMode.Zeros does.
		/// </summary>
		private static byte[] Rijndael256(bool encrypt, byte[] key, byte[] iv, byte[] data)
		{
			var cipher = new Org.BouncyCastle.Crypto.BufferedBlockCipher(
				new Org.BouncyCastle.Crypto.Modes.CbcBlockCipher(new Org.BouncyCastle.Crypto.Engines.RijndaelEngine(256)));
			cipher.Init(encrypt, new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key), iv));
			byte[] input = data;
			if (encrypt && data.Length % 32 != 0)
			{
				input = new byte[data.Length + 32 - data.Length % 32];
				Array.Copy(data, input, data.Length);
			}
			return cipher.DoFinal(input);
		}
	}


}
