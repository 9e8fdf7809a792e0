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

		internal static PelnoTia.ServerSettings GetServerSettings2()
		{
			return CurrentServerSettings;
		}

		internal static void SetAuthCodeSettings(PelnoTia.AuthenticationCode code)
		{
			CurrentAuthCode = code;
		}

		internal static PelnoTia.AuthenticationCode GetAuthCodeSettings2()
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
			RijndaelManaged rijndael = new RijndaelManaged();
			// Zero padding means trailing zero bytes of the plaintext are lost on decrypt;
			// Encrypt2 and Decrypt2 must keep matching settings.
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.Mode = CipherMode.CBC;
			// With 256-bit key and block sizes, the UTF-8 byte length of the key and IV strings
			// must each be exactly 32 bytes, or CreateEncryptor throws.
			rijndael.KeySize = 256;
			rijndael.BlockSize = 256;

			byte[] key = new byte[0];
			byte[] iv = new byte[0];

			key = System.Text.Encoding.UTF8.GetBytes(EncryptionKey);
			iv = System.Text.Encoding.UTF8.GetBytes(EncryptionIv);

			//文字列をByte型配列に変換
			byte[] encrypt = System.Text.Encoding.UTF8.GetBytes(plainText);

			//EncryptionKeyとInitVecを使用して、対称的暗号化オブジェクトを作成（暗号化用）
			ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv);

			//Byte配列を暗号化
			byte[] encrypted = encryptor.TransformFinalBlock(encrypt, 0, encrypt.Length);
			encryptor.Dispose();

			//byte配列列をBase64エンコードした文字列に変換
			return System.Convert.ToBase64String(encrypted);
		}

		internal static string Decrypt2(string cipherText)
		{
			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = 256;
			rijndael.BlockSize = 256;

			byte[] key = new byte[0];
			byte[] iv = new byte[0];

			key = System.Text.Encoding.UTF8.GetBytes(EncryptionKey);
			iv = System.Text.Encoding.UTF8.GetBytes(EncryptionIv);

			//EncryptionKeyとInitVecを使用して、復号化オブジェクトを作成（復号化用）
			ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv);

			//文字列をByte型配列に変換
			byte[] encrypted = System.Convert.FromBase64String(cipherText);

			//Byte配列を平文に復号化
			byte[] decrypt = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
			decryptor.Dispose();

			//Byte配列列をUTF8でエンコードした文字列に変換
			return System.Text.Encoding.UTF8.GetString(decrypt);
		}
	}

}
