using System;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using UniRx;
using Object = UnityEngine.Object;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Salient.Web
{
	/// <summary>
	/// フリープレイ用のWeb通信用オペレーターです。
	/// </summary>
	[Serializable]
	public class WebOperator
	{
		#region Data

		public const string webConnectEnableMacro_	= "WEB_CONNECT_ENABLE";	//!< ネットワーク通信を有効にするマクロ定義

		public abstract class RequestMessage
		{
			public abstract string Path { get; }

			public virtual bool ResponseLogEnable
			{
				get { return true; }
			}
		}

		[Serializable]
		public class ResponseMessage<Content>
			where Content : new()
		{
			public int responsecode;
			public Content responsecontent;
		}

		static Obfuscate owlKey_;
		static Obfuscate vulcanKey_;

		static string gameBaseUrl_ = string.Empty;
		public static string bralavexBaseUrl_ = string.Empty;
		static string bralavexGuestUserUrl_ = string.Empty;

		public static int vulcanStageId_;
		static string vulcanBaseUrl_ = string.Empty;

		public interface IHasher
		{
			string ComputeHash(string parameters);
			string Signture();
		}

		public static IHasher owlHasher_;
		static IHasher vulcanHasher_;

		class HMACSHA256Hasher : IHasher
		{
			HMACSHA256 hasher_;

			internal HMACSHA256Hasher(byte[] key)
			{
				hasher_ = new HMACSHA256(key);
			}
			public string ComputeHash(string parameters)
			{
				var data = Encoding.UTF8.GetBytes(WebOperator.URLEscape(parameters));
				return Convert.ToBase64String(hasher_.ComputeHash(data));
			}
			public string Signture()
			{
				return "HMAC-SHA256";
			}
		}

		const int retryCount_ = 3;						//!< リトライ回数

		public const string defaultVersion_	= "-1";		//!< デフォルトのバージョン番号

		static string tokenCache_ = string.Empty;		//!< ゲストトークンのキャッシュ
		static string deviceUniqueIdentifier_;

		#endregion

		#region Operation

		static WebOperator()
		{
			deviceUniqueIdentifier_ = SystemInfo.deviceUniqueIdentifier;

			WebParam webParam = WebParam.Get();
			if (webParam == null )
			{
				throw new NullReferenceException( "webParamがみつかりません" );
			}

			owlKey_ = ResourceLoader.Load<Obfuscate> (webParam.bralavexKeyName_, ResourceLoader.DataFolder.Root);
			if (owlKey_ == null)
			{
				throw new NotSupportedException();
			}

			vulcanKey_ = ResourceLoader.Load<Obfuscate>("Key/VulcanKey", ResourceLoader.DataFolder.Root);
			if (vulcanKey_ == null)
			{
				throw new NotSupportedException();
			}

			owlHasher_ = new HMACSHA256Hasher(Encoding.UTF8.GetBytes(owlKey_.Data));
			vulcanHasher_ = new HMACSHA256Hasher(Encoding.UTF8.GetBytes(vulcanKey_.Data));

			SetDefault ();
		}

		public static void SetDefault()
		{
			WebParam webParam = WebParam.Get();
			if (webParam == null )
			{
				throw new NullReferenceException( "webParamがみつかりません" );
			}

			gameBaseUrl_ = AddLastSlash (webParam.gameServerBaseURL_);
			bralavexBaseUrl_ = AddLastSlash (webParam.bralavexBaseURL_);
			bralavexGuestUserUrl_ = bralavexBaseUrl_ + "v2/guestuser/";
			vulcanStageId_ = webParam.vulcanStageId_;
			vulcanBaseUrl_ = webParam.vulcanBaseURL_;
	
			DataVersion = WebOperator.defaultVersion_;
		}

		public static string AddLastSlash(string source)
		{
			if (!string.IsNullOrEmpty (source) && source.Last () != '/')
			{
				source = source + '/';
			}
			return source;
		}

		public static string GameServerUrl
		{
			get { return WebOperator.gameBaseUrl_; }
			set { WebOperator.gameBaseUrl_ = WebOperator.AddLastSlash (value); }
		}

		//!< 自動解放可能の削除
		public void Dispose()
		{
		}

		/// <summary>
		/// ゲストIDを要求します。
		/// </summary>
		public static IObservable<SuccesGuestID> RequestGuestId()
		{
			//! パラメータ生成
			var builder = new StringBuilder();

			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("device_id={0}&", DeviceUniqueIdentifier());
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
			builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
			byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

			return ObservableWWW.Post(bralavexGuestUserUrl_ + "create_id", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						throw new OwlException(exception);
					})
				.Last()
				.Select(
					(string val) =>
					{
						SuccesGuestID successGuestID = null;
						if (!StringExtensions.IsNullOrEmpty(val))
						{
							successGuestID = JsonUtility.FromJson<SuccesGuestID>(val);
						}
						return successGuestID;
					});
		}

		/// <summary>
		/// Gets or sets the data version.
		/// </summary>
		public static string DataVersion { get; set; }

		/// <summary>
		/// 汎用リクエストです。
		/// </summary>
		public static IObservable<R> Request<R>(string guestid, RequestMessage request)
		{
			return Request<R>(guestid, request, WebOperator.DataVersion, Application.version);
		}

		public static IObservable<R> Request<R>(string guestid, RequestMessage request, string dataVersion, string appVersion)
		{
			var webCore = CreateGetTokeObserver(guestid)
				.Select(responce => responce.guest_token);

			var useCaceh = true;

			var transaction = string.IsNullOrEmpty(tokenCache_) ? webCore : Observable.Return<string>(tokenCache_);

			return Observable.Concat<R>
				(transaction
					.Last()
					.SelectMany(token => RequestImpl<R>(guestid, token, request, dataVersion, appVersion, useCaceh)));
		}

		static IObservable<R> RequestImpl<R>(string guestid, string token, RequestMessage request, string dataVersion, string appVersion, bool retry)
		{
			string json = JsonUtility.ToJson(request);
			byte[] bytes = Encoding.UTF8.GetBytes(json);

			var requestHeaders = new Dictionary<string, string>();
			dataVersion = string.IsNullOrEmpty(dataVersion) ? defaultVersion_ : dataVersion;
			requestHeaders.Add("GuestID", guestid);
			requestHeaders.Add("Token", token);
			requestHeaders.Add("DataVersion", dataVersion);
			requestHeaders.Add("AppVersion", appVersion);

			var path = gameBaseUrl_ + request.Path;
			return ObservableWWW
				.Post(path, bytes, requestHeaders)
				.Select(
					(successGameServer) =>
					{
						RESPONSE_LOG(request, "responce", successGameServer);
						R serverResponce = default(R);
						if (!StringExtensions.IsNullOrEmpty(successGameServer))
						{
							serverResponce = JsonUtility.FromJson<R>(successGameServer);
						}
						return serverResponce;
					})
				.OnTimeOutRetry(retryCount_)
				.Catch<R, WWWErrorException>(
					(exception) =>
					{
						var exception2 = new GameServerException(exception);
						RESPONSE_LOG(request, "exception", exception2);
						if (retry && exception2.HttpStatusCode == HttpStatusCode.Unauthorized)
						{
							return CreateGetTokeObserver(guestid)
								.SelectMany(getTokenResponce => RequestImpl<R>(guestid, getTokenResponce.guest_token, request, dataVersion, appVersion, false));
						}
						else
						{
							throw exception2;
						}
					});
		}

		[System.Diagnostics.Conditional("TL_DEBUG")]
		protected static void RESPONSE_LOG(RequestMessage request, string label, object responseOrException)
		{
			var rspOrExp = (request == null || request.ResponseLogEnable) ? responseOrException : "ResponseLog Not Enabled";
			Log.OUTPUT(string.Format("{0} RSP[{1}]: {2}", request != null ? request.Path : string.Empty, label, rspOrExp));
		}

		/// <summary>
		/// ユーザデータをキャッシュから捨てます。
		/// </summary>
		public static void ClearCache()
		{
			tokenCache_ = string.Empty;
		}

		public static IObservable<SuccessGetToken> CreateGetTokeObserver(string guestid)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("device_id={0}&", DeviceUniqueIdentifier());
			builder.AppendFormat("guest_id={0}&", guestid);
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
			builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
			byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

			//! 送信
			return ObservableWWW.Post(bralavexGuestUserUrl_ + "get_token", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("!===exc===!\n{0}", exception.DisplayCookedText);
						RESPONSE_LOG(null, "GetToken-exc", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.Last()
				.Select(
					(responce) =>
					{
						RESPONSE_LOG(null, "GetToken-rsp", responce);
						var successGetToken = JsonUtility.FromJson<SuccessGetToken>(responce);
						tokenCache_ = successGetToken.guest_token;
						return successGetToken;
					});
		}

		/// <summary>
		/// トランザクションIDを要求します。
		/// </summary>
		public static IObservable<SuccessTransactionID> RequetTransactionIDForProduct(string guestId, string productId)
		{
			var message = string.Format("{0}&{1}", guestId, productId);
			return RequetTransaction(guestId, message);
		}

		public static IObservable<SuccessTransactionID> RequetTransaction(string guestId, string message = "")
		{
			return CreateGetTokeObserver(guestId)
				.SelectMany(
					(responce) =>
					{
						var builder = new StringBuilder();
						builder.Append("client_id=YOUR_CLIENT_ID&");
						builder.AppendFormat("device_id={0}&", DeviceUniqueIdentifier());
						builder.AppendFormat("guest_token={0}&", responce.guest_token);
						builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
						builder.AppendFormat("pid={0}&", PlatformID());
						builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
						builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
						builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
						if (!string.IsNullOrEmpty(message))
						{
							builder.AppendFormat("&message={0}", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message)));
						}
						var bytes = Encoding.UTF8.GetBytes(builder.ToString());
						return ObservableWWW.Post(bralavexBaseUrl_ + "v2/transaction/request_id", bytes)
							.Catch<string, WWWErrorException>(
								(exception) =>
								{
									#if UNITY_EDITOR
									Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
									#endif
									throw new OwlException(exception);
								})
							.Last()
							.Select(
								(source) =>
								{
									return JsonUtility.FromJson<SuccessTransactionID>(source);
								});
					});
		}

		private static void CopyFieldFromMiniJson<T>(Dictionary<string, object> dictionary, string key, ref T t)
		{
			object value = null;
			if (dictionary.TryGetValue(key, out value))
			{
				if (value is T)
				{
					t = (T)value;
				}
			}
		}

		/// <summary>
		/// AndroidのレシートIDを確認を要求します。
		/// </summary>
		/// <returns>The check receipt.</returns>
		/// <param name="guestid">Guestid.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		/// <param name="receipt">Receipt.</param>
		/// <param name="signature">Signature.</param>
		public static IObservable<SuccessCheckReceipt> RequestCheckReceiptForAndroid(
			string guestid
			, string transactionId
			, string receipt
			, string signature)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}&", UnixTime.Now().ToString());
			builder.AppendFormat("transaction_id={0}", transactionId);
			builder.AppendFormat("&signature={0}&", owlHasher_.ComputeHash(builder.ToString()));
			builder.AppendFormat("receipt={0}&", WWW.EscapeURL(receipt));
			builder.AppendFormat("sign_google={0}", WWW.EscapeURL(signature));
			var bytes = Encoding.UTF8.GetBytes(builder.ToString());
			return ObservableWWW.PostWWW(bralavexBaseUrl_ + "v2/transaction/receipt", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<WWW, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.Last()
				.Select((www) => {
					return JsonUtility.FromJson<SuccessCheckReceipt>(www.text);
				});
		}

		/// <summary>
		/// iOSのレシートIDを確認を要求します。
		/// </summary>
		/// <returns>The check receipt.</returns>
		/// <param name="guestid">Guestid.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		/// <param name="receipt">Receipt.</param>
		public static IObservable<SuccessCheckReceipt> RequestCheckReceiptForiOS(
			string guestid
			, string transactionId
			, string receipt)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}&", UnixTime.Now().ToString());
			builder.AppendFormat("transaction_id={0}", transactionId);
			builder.AppendFormat("&signature={0}&", owlHasher_.ComputeHash(builder.ToString()));
			builder.AppendFormat("receipt={0}", receipt);
			var bytes = Encoding.UTF8.GetBytes(builder.ToString());

			return ObservableWWW.Post(bralavexBaseUrl_ + "v2/transaction/receipt", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.Last()
				.Select(JsonUtility.FromJson<SuccessCheckReceipt>);
		}

		/// <summary>
		/// アクションログをリクエストします。
		/// </summary>
		/// <returns>The action log.</returns>
		/// <param name="guestid">Guestid.</param>
		/// <param name="aid">Aid.</param>
		/// <param name="message">Message.</param>
		public static IObservable<SuccessActionLog> RequestActionLog(string guestid, int aid, string message)
		{
			var messageEmpty = string.IsNullOrEmpty(message);
			if (aid == 99 && messageEmpty)
			{
				throw new ArgumentException();
			}
			if (!messageEmpty && 255 < message.Length)
			{
				throw new ArgumentException();
			}

			var transaction = RequetTransaction(guestid);
			return Observable.Concat<SuccessActionLog>(transaction.SelectMany(
				(transactionResponce) =>
				{
					var builder = new StringBuilder();
					builder.AppendFormat("aid={0}&", aid);
					builder.Append("client_id=YOUR_CLIENT_ID&");
					builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
					builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
					builder.AppendFormat("timestamp={0}&", UnixTime.Now().ToString());
					builder.AppendFormat("transaction_id={0}", transactionResponce.transaction_id);
					builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
					if (!messageEmpty)
					{
						builder.AppendFormat("&message={0}", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message)));
					}
					var bytes = Encoding.UTF8.GetBytes(builder.ToString());
					return ObservableWWW.Post(bralavexBaseUrl_ + "v2/transaction/actlog", bytes)
						.OnTimeOutRetry(retryCount_)
						.Catch<string, WWWErrorException>(
							(exception) =>
							{
								#if UNITY_EDITOR
								Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
								#endif
								throw new OwlException(exception);
							})
						.Select(
							(actionLogResponce) =>
							{
								return JsonUtility.FromJson<SuccessActionLog>(actionLogResponce);
							});
				})).Last();
		}

		/// <summary>
		/// アクションログをリクエストしてトランザクションIDを取得し直します。
		/// </summary>
		public static IObservable<string> ReTransactionID(string guestid, string transactionid, string productid)
		{
			return Observable.Concat(
				RequetTransactionIDForProduct(guestid, productid)
				.SelectMany((respoce) => {
					var result = RequestActionLog(guestid, 1, string.Format("{0}&{1}&{2}", guestid, respoce.transaction_id, transactionid));
					transactionid = respoce.transaction_id;
					return result;
				}))
				.Select(_ => transactionid);
		}

		static int PlatformID()
		{
			int num = 0;
			num = 1;
			return num;
		}

		/// <summary>
		/// URLのエスケープ(%エスケープのみ大文字)
		/// </summary>
		public static string URLEscape(string source)
		{
			var answer = WWW.EscapeURL(source);

			var matchPattern = "%([a-z0-9]{2})";
			var regex = new Regex(matchPattern);
			int startIndex = 0;
			var builder = new StringBuilder();
			foreach (var m in regex.Matches(answer).Cast<Match>())
			{
				if (0 < m.Index - startIndex)
				{
					builder.Append(answer.Substring(startIndex, m.Index - startIndex));
				}
				builder.Append(m.Value.ToUpper());
				startIndex = builder.Length;
			}
			builder.Append(answer.Substring(startIndex, answer.Length - startIndex));
			return builder.ToString();
		}

		#endregion

		#region Vulcan

		/// <summary>
		/// Vulcanダウンロードリストを要求します。
		/// </summary>
		/// <returns>The download list.</returns>
		/// <param name="assetId">Asset identifier.</param>
		public static IObservable<DraraRenDownloadList> VulcanDownloadList(int assetId)
		{
			//! 通信用ヘッダー
			var headers = new Dictionary<string, string>();
			headers.Add("X-VULCAN-ARRAY-FILE", "true");

			var builder = new StringBuilder();
			builder.AppendFormat("asset_id={0}&", assetId);
			builder.Append("platform_id=4&");
			builder.Append("project_id=8&");
			builder.AppendFormat("stage_id={0}", vulcanStageId_);

			//! 認証コードを作成する
			var plainBuilder = new StringBuilder();
			plainBuilder.AppendFormat("{0}&{1}&{2}", vulcanKey_.Data, URLEscape(vulcanBaseUrl_), URLEscape(builder.ToString()));
			var sha256 = SHA256.Create();
			var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(plainBuilder.ToString()));
			builder.AppendFormat("&authcode={0}", BitConverter.ToString(hash).Replace("-", string.Empty).ToLower());

			//! リクエスト送信
			var url = string.Format("{0}?{1}", vulcanBaseUrl_, builder.ToString());
			return ObservableWWW.Get(url, headers)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("!===exc===!\n{0}", exception.DisplayCookedText);
						#endif
						throw new VulcanExceotion(exception);
					})
				.Last()
				.Select((responce) => JsonUtility.FromJson<DraraRenDownloadList>(responce));
		}
		#endregion

		#region Lorrevio

		// /////////////////////////////
		public static IObservable<Unit> LorrevioSignup(string guestId, string email, string password)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("email={0}&", URLEscape(email));
			builder.AppendFormat("guest_id={0}&", guestId);
			builder.Append("lang=jp&");
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("password={0}&", URLEscape(password));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
			builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
			byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

			return ObservableWWW.Post(bralavexBaseUrl_ + "v2/signup", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.Select(
					(responce) =>
					{
						return Unit.Default;
					});
		}

		// /////////////////////////////
		public static IObservable<SuccessLorrevioReplaceGuestID> LorrevioReplaceGuestID(string guestId, string email, string password)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("device_id={0}&", DeviceUniqueIdentifier());
			builder.AppendFormat("endpoint_url={0}&", URLEscape(gameBaseUrl_ + "player-account/transfer"));
			builder.AppendFormat("guest_id={0}&", guestId);
			builder.AppendFormat("lorrevio_id={0}&", URLEscape(email));
			builder.AppendFormat("lorrevio_pw={0}&", URLEscape(password));
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
			builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
			byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

			return ObservableWWW.Post(bralavexBaseUrl_ + "v2/account/replace_guest_id", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.Select(
					(responce) =>
					{
						return JsonUtility.FromJson<SuccessLorrevioReplaceGuestID>(responce);
					});
		}

		// /////////////////////////////
		public static IObservable<Unit> LorrevioAccountCheckId(string email, string password)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("lorrevio_id={0}&", URLEscape(email));
			builder.AppendFormat("lorrevio_pw={0}&", URLEscape(password));
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
			builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
			byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

			return ObservableWWW.Post(bralavexBaseUrl_ + "v2/account/check_id", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.Select(
					(responce) =>
					{
						return Unit.Default;
					});
		}

		// /////////////////////////////
		public static IObservable<Unit> LorrevioLinkGuestID(string guestId, string email, string password)
		{
			//! パラメータ生成
			var builder = new StringBuilder();
			builder.Append("client_id=YOUR_CLIENT_ID&");
			builder.AppendFormat("device_id={0}&", DeviceUniqueIdentifier());
			builder.AppendFormat("guest_id={0}&", guestId);
			builder.AppendFormat("lorrevio_id={0}&", URLEscape(email));
			builder.AppendFormat("lorrevio_pw={0}&", URLEscape(password));
			builder.AppendFormat("nonce={0}&", new RandomTextMaker(false).Make(UnityEngine.Random.Range(16, 32)));
			builder.AppendFormat("signature_method={0}&", owlHasher_.Signture());
			builder.AppendFormat("timestamp={0}", UnixTime.Now().ToString());
			builder.AppendFormat("&signature={0}", owlHasher_.ComputeHash(builder.ToString()));
			byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

			return ObservableWWW.Post(bralavexBaseUrl_ + "v2/guestuser/link", bytes)
				.OnTimeOutRetry(retryCount_)
				.Catch<string, WWWErrorException>(
					(exception) =>
					{
						#if UNITY_EDITOR
						Lunar.Log.OUTPUT("===exc===\n{0}", exception.DisplayCookedText);
						#endif
						throw new OwlException(exception);
					})
				.AsUnitObservable();
		}

		// /////////////////////////////
		public static IObservable<Unit> LoginBralavex(string guestId, string email, string password)
		{
			return Observable.Concat
				(
					// アカウントチェック成功
					LorrevioAccountCheckId(email, password),

					// GuestIDにアカウント紐づけ
					LorrevioLinkGuestID(guestId, email, password)
				);
		}

		// /////////////////////////////
		public static IObservable<Unit> AccountTransfer(string guestId, string deviceId, string email, string password)
		{
			return LorrevioReplaceGuestID(guestId, email, password).AsUnitObservable();
		}

		#endregion

		/// <summary>
		/// ストアを起動します。
		/// </summary>
		public static void OpenStore()
		{
			Application.OpenURL ("https://play.google.com/store/apps/details?id=jp.co.jallavik.yaoyorozu");
		}

		public static string DeviceUniqueIdentifier()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		public static void SetDeviceUniqueIdentifier(string value)
		{
			deviceUniqueIdentifier_ = value;
		}
	}
}
