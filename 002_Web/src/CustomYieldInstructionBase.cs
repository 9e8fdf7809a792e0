/*
 * Wraps one web request as a Unity CustomYieldInstruction so a coroutine can wait on it and then
 * react to the failure type. Request() runs the response observable as a coroutine, stores the
 * response or exception through onSuccess/onError, then calls OnRequestBackword. That method sorts
 * the exception by HTTP status or purchase reason and either shows an error dialog from master
 * data or hands off to the static IOnPausedApp handler shared by all requests. The OnPausedApp
 * classes below are those handlers: one does nothing, and the title, menu and quest variants show
 * a dialog and mostly return to the title scene.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System.Net;
using System;
using UniRx;

/// <summary>
/// Web通信のコルーチン文脈管理
/// 
/// </summary>
public class BaseWebOperator : CustomYieldInstruction {
	protected BaseWebOperator() {}

	/// <summary>
	/// アプリ一時停止するパターンのインターフェイスをセットする
	/// </summary>
	public static IOnPausedApp OnPausedApp {
		get {
			return onPausedApp_;
		}
		// Null and the current instance are ignored, so the handler can be swapped but not
		// cleared; until a caller sets one, the OnNullPausedApp singleton from the field below is
		// used.
		set {
			if (value != null && value != onPausedApp_) {
				onPausedApp_ = value;
			}
		}
	}

	/// <summary>
	/// 通信完了しているか
	/// </summary>
	public virtual bool Finish { get; protected set; }

	#region 継承
	/// <summary>
	/// Unity resumes a coroutine that yielded this object only once Finish is true; Finish has a
	/// protected setter, so only derived types end the wait.
	/// </summary>
	public override bool keepWaiting {
		get {
			return Finish == false;
		}
	}
	#endregion

	/// <summary>
	/// Declared in the non-generic base, so one handler is shared by every
	/// BaseWebOperator&lt;Responce&gt; instance and setting OnPausedApp affects all requests.
	/// </summary>
	protected static IOnPausedApp onPausedApp_ = Singleton<OnNullPausedApp>.Instance;
}

public class CUnit {
    public static CUnit Default = new CUnit();
}

/// <summary>
/// Web通信のコルーチン文脈管理
/// </summary>
public class BaseWebOperator<Responce> : BaseWebOperator, IDisposable where Responce : new() {

    /// <summary>
    /// These are MixedTextMasterData keys, not display text; the parameterless OpenWWWTimeOutDialog
    /// looks them up.
    /// </summary>
    private const string WWWTimeOutDialogTitle = "ConnectionErrorDiagTitle";
    private const string WWWTimeOutDialogMessage = "ConnectionErrorDiagMsg";

    #region メソッド
    /// <summary>
    /// ドキュメントJsonヘッダー用
    /// 通信データバージョン/アプリケーションバージョン
    /// 設定する場合は、オーバーロードしたコンストラクタで
    /// </summary>
    /// <param name="guestid">ゲストid</param>
    /// <param name="request">リクエストデータ</param>
    /// <param name="dataVersion">通信データバージョン</param>
    /// <param name="appVersion">アプリケーションバージョン</param>
    public BaseWebOperator(string guestid, WebOperator.RequestMessage request, string dataVersion, string appVersion) {
        ConstructAtWebRequest(guestid, request, dataVersion, appVersion);
    }

    /// <summary>
    /// ドキュメントJsonヘッダー用(省略)
    /// バージョンは、WebのDataVerシート、UnityのbuildVersion.txtを参照
    /// </summary>
    /// <param name="guestid">ゲストid</param>
    /// <param name="request">リクエストデータ</param>
    public BaseWebOperator(string guestid, WebOperator.RequestMessage request) {
        // The two-argument form takes the data version from WebOperator.DataVersion and the app
        // version from Application.version; the request-only form adds the guest id from
        // UserIdentifier.Body.
        var dataVersion = WebOperator.DataVersion;
        var appVersion = Application.version;
        ConstructAtWebRequest(guestid, request, dataVersion, appVersion);
    }

    /// <summary>
    /// ドキュメントJsonヘッダー用(カスタマイズガン無視)
    /// バージョンは、WebのDataVerシート、UnityのbuildVersion.txtを参照
    /// </summary>
    /// <param name="request">リクエストデータ</param>
    public BaseWebOperator(WebOperator.RequestMessage request)
        : this(Singleton<UserIdentifier.Body>.Instance.guestId_, request) {}

    /// <summary>
    /// 非同期通信クラスのインスタンス化
    /// </summary>
    /// <param name="stream">通信してコード</param>
    public BaseWebOperator(IObservable<Responce> stream) {
        // The stream constructor also whitelists 200, so after any of the four constructors
        // PermitError(200) is true.
        rescodeWhiteList_.Add(200);
        stream_ = stream;
    }

    /// <summary>
    /// リクエストの正否
    /// </summary>
    public bool Error { get; protected set;}

    /// <summary>
    /// レスポンスそのもの
    /// </summary>
    public Responce Success { get { return result_; } }

    /// <summary>
    /// レスポンス失敗(Errorプロパティがtrue以外への参昭は、NullExceptionで落ちます)
    /// </summary>
    public Exception Failed { get { return exception_; } }

    /// <summary>
    /// サーバ側レスポンスコード
    /// </summary>
    public int Rescode { get {
                // 基本、成功を返す
                int resultCode = 200;
                // Worked values: with no Error the result is 200; a WWWErrorExceptionHolder with
                // ContentsRescode 108 gives 108; any other exception gives -1.
                if (Error) {
                    // WWW通信例外なら、サーバレスポンスコードへ詰める
                    if (Failed is WWWErrorExceptionHolder) {
                        var holder = Failed as WWWErrorExceptionHolder;
                        resultCode = holder.ContentsRescode;
                    } else {
                        resultCode = -1;
                    }
                }
                return resultCode;
            }
        }
    #endregion

    #region モノ
    /// <summary>
    /// The three request-message constructors end here, building stream_ through
    /// WebOperator.Request with the given guest id and versions.
    /// </summary>
    private void ConstructAtWebRequest(string guestid, WebOperator.RequestMessage request, string dataVersion, string appVersion) {
        rescodeWhiteList_.Add(200);
        stream_ = WebOperator.Request<Responce>(guestid, request, dataVersion, appVersion);
    }

    /// <summary>
    /// 通信キャンセル
    /// </summary>
    public void Cancel() {
        // Before Request() has run, cancel_ is null and this does nothing; afterwards, disposing
        // the BooleanDisposable cancels the token that StartAsCoroutine was given.
        if (cancel_ != null) {
            cancel_.Dispose();
        }
    }

    /// <summary>
    /// キャンセルメソッド
    /// </summary>
    public void Dispose() {
        // Dispose only cancels, so a using block stops an in-flight request when it exits.
        Cancel();
    }

    protected void onError(Exception exception) {
        // Called by StartAsCoroutine on failure; Error must be set here before OnRequestBackword
        // reads it.
        Error = true;
        exception_ = exception;
    }

    protected void onSuccess(Responce responce) {
        // Only the response is stored, and any earlier exception_ is kept as it was.
        Error = false;
        result_ = responce;
    }

    protected IEnumerator Request() {
        // A new token is made on each call, so Cancel affects only the latest run.
        cancel_ = new UniRx.BooleanDisposable();

        yield return stream_.StartAsCoroutine(onSuccess, onError, new CancellationToken(cancel_));
        // Runs after the stream has finished, because it depends on Error and Failed being filled
        // in by the callbacks.
        yield return OnRequestBackword();
    }

    /// <summary>
    /// 接続タイムアウト対処
    /// </summary>
    protected  virtual IEnumerator OnConnectTimeOut() {
        // Default does nothing, so with no override every unhandled failure ends silently;
        // OnRequestBackword calls it for timeouts and as the final fallback.
        yield break;
    }

    /// <summary>
    /// リクエストバックワード
    /// サーバ側から返ったレスポンスコードを処理する
    /// </summary>
    protected virtual IEnumerator OnRequestBackword() {
 
        if (!Error) {
            yield break;
        }

        // Marks that some branch handled the error; if it is still false at the end,
        // OnConnectTimeOut runs.
        var dirty = false;
        // WebExceptionのエラーコードのみ
        WWWErrorExceptionHolder exception;
        if ((exception = Failed as WWWErrorExceptionHolder) != null) {

            // 通信タイムアウトか、http_statusコードが設定されていないものは、通信失敗とする
            if (exception.HttpStatusCode == HttpStatusCode.RequestTimeout ||
                exception.HttpStatusCode == HttpStatusCode.GatewayTimeout ||
                exception.ContentsRescode == 0) {
                // HTTP 408, HTTP 504, or a holder with ContentsRescode 0 counts as a connection
                // failure, and it is handled only by OnConnectTimeOut before returning.
                yield return OnConnectTimeOut();
                dirty = true;
                yield break;
            }

            var owlException = Failed;

            switch (exception.HttpStatusCode) {

            // 認証エラー
            case HttpStatusCode.Unauthorized:
                // 401 goes to the shared pause handler whatever the exception subtype is.
                yield return onPausedApp_.OnUnauthorized();
                dirty = true;
                break;
            default:

                // ゲームサーバからのエラー
                if (exception is GameServerException) {
                    var gameResult = owlException as GameServerException;
                    // Switches on the numeric status; for example, 503 calls OnMaintenance, while
                    // an unlisted status such as 500 leaves dirty false and ends in
                    // OnConnectTimeOut.
                    switch ((int)exception.HttpStatusCode) {

                    case 400:
                        // 400 shows the server's error text for ContentsRescode, unless
                        // PermitError whitelists that code.
                        yield return NoticeError(gameResult.HttpStatusCode, gameResult.ContentsRescode);
                        dirty = true;
                        break;

                    // ゲームサーバがメンテナンス中か
                    case 503:
                        yield return onPausedApp_.OnMaintenance();
                        dirty = true;
                        break;

                    // 正規アプリバージョンではない(古い)場合
                    case 427:
                        yield return onPausedApp_.OnForceAppUpdate();
                        dirty = true;
                        break;

                    // リソースのバージョンが古い
                    case 426:
                        yield return onPausedApp_.OnResourceUpdate426();
                        dirty = true;
                        break;

                    // リソースのバージョンが古い
                    case 425:
                        yield return onPausedApp_.OnResourceUpdate425();
                        dirty = true;
                        break;

                    // 全機能制限されているアカウントです
                    case 403:
                        // 403 shows the static ban dialog, not a pause handler.
                        yield return OpenBanUserDialog();
                        dirty = true;
                        break;
                    default:
                        break;
                    }
                // OWLサーバからのエラー
                } else if (exception is OwlException) {
                    var owlResult = owlException as OwlException;
                    // Any non-401 status from an OwlException is reported through NoticeError with
                    // the holder's rescode.
                    yield return NoticeError(owlResult.HttpStatusCode, owlResult.ContentsRescode);
                    dirty = true;
                } else if (exception is VulcanExceotion) {

                }

                break;
            }
        }

        // アプリ内課金エラー
        else if (Failed is InAppBillingPurchaceException) {
            var purchaceException = Failed as InAppBillingPurchaceException;
            // Each purchase failure reason maps to a fixed error-master code, for example
            // UserCancelled to 100004 and Unknown to 100007; DuplicateTransaction and unlisted
            // reasons show nothing.
            switch (purchaceException.Reason) {
            case UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable, 100000);
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.ExistingPurchasePending:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.ExistingPurchasePending, 100001);
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.ProductUnavailable:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.ProductUnavailable, 100002);
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.SignatureInvalid:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.SignatureInvalid, 100003);
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled, 100004);
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined, 100005);
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.DuplicateTransaction:
                break;
            case UnityEngine.Purchasing.PurchaseFailureReason.Unknown:
                yield return NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason.Unknown, 100007);
                break;
            default:
                break;
            }
            // Set for every purchase failure, including the silent cases, so they do not fall
            // through to OnConnectTimeOut.
            dirty = true;
        }

        // 購入履歴確認を取る前に検出したエラー
        else if (Failed is InAppBillingFaildShopEnsureException) {
            var failedShopEnsureException = Failed as InAppBillingFaildShopEnsureException;
            // Reason 1, 2 and 3 map to codes 100008, 100009 and 100010, reported with status OK;
            // other reasons show nothing but still count as handled.
            switch (failedShopEnsureException.Reason) {
            case 1:
                yield return NoticeError(HttpStatusCode.OK, 100008);
                break;
            case 2:
                yield return NoticeError(HttpStatusCode.OK, 100009);
                break;
            case 3:
                yield return NoticeError(HttpStatusCode.OK, 100010);
                break;
            default:
                break;
            }
            dirty = true;
        }

        // ゲームサーバ側で、認識外のエラー
        if (dirty == false) {
            // Reached for unlisted GameServerException statuses, VulcanExceotion, and exceptions
            // of any type not tested above.
            yield return OnConnectTimeOut();
        }
    }

    /// <summary>
    /// 許諾(正規OK扱いで、一連のエラー処理シーケンスを返上する)
    /// </summary>
    /// <param name="rescode"></param>
    protected bool PermitError(int rescode) {
        // List.Find returns the matching value or default 0; with whitelist [200],
        // PermitError(200) gets 200 and returns true, while PermitError(108) gets 0 and returns
        // false, so 0 itself is never treated as permitted.
        var match = rescodeWhiteList_.Find((v) => {
            return v == rescode;
        });
        return match != 0;
    }

    /// <summary>
    /// WWWタイムアウトダイアログ
    /// </summary>
    public static IEnumerator OpenWWWTimeOutDialog() {
        // With no valid TopDialogManager, the coroutine ends at once and shows nothing.
        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(MixedTextMasterData.GetValue(WWWTimeOutDialogTitle), MixedTextMasterData.GetValue(WWWTimeOutDialogMessage), "OK");
        }
    }

    public static IEnumerator OpenWWWTimeOutDialog(Action<int> callback, string yesLabel, string noLabel) {
        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            // Passes the text keys themselves, with RetryDiagBtnText as the button key, to the
            // id-based ShowOkWithId instead of looked-up text.
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(WWWTimeOutDialogTitle, WWWTimeOutDialogMessage, "RetryDiagBtnText");
        }
    }

    /// <summary>
    /// 接続規制されたアカウントダイアログ
    /// </summary>
    public static IEnumerator OpenBanUserDialog() {
        const string Title = "BanUserDialogTitle";
        const string Message = "BanUserDialogMessage";
        // Title and message are looked up from MixedTextMasterData at call time, and nothing is
        // shown without a valid TopDialogManager.
        if (SingletonBehaviour<TopDialogManager>.IsValid)
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(MixedTextMasterData.GetValue(Title), MixedTextMasterData.GetValue(Message), "OK");
    }

    /// <summary>
    /// お知らせダイアログ
    /// </summary>
    public static IEnumerator OpenWWWUnknownErrorDialog() {
        const string titleLabel = "WWWUnknownErrorDialogTitle";
        const string messageLabel = "WWWUnknownErrorDialogMessage";
        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(MixedTextMasterData.GetValue(titleLabel), MixedTextMasterData.GetValue(messageLabel), "OK");
        }
    }

    public static IEnumerator OpenWWWUnknownErrorDialog(HttpStatusCode statusCode, int rescode) {
        const string titleLabel = "WWWUnknownErrorDialogTitle";
        // The message comes from the OwlErrorDialogMessage text passed through
        // DialogMessageFormat, and it is looked up even when no dialog can be shown.
        string messageLabel = DialogMessageFormat(statusCode, rescode, MixedTextMasterData.GetValue("OwlErrorDialogMessage"));
        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(MixedTextMasterData.GetValue(titleLabel), messageLabel, "OK");
        }
    }

    /// <summary>
    /// エラー通知ダイアログ出す
    /// サーバから返ってきた、エラーコードを通知する
    /// </summary>
    /// <param name="rescode"></param>
    protected virtual IEnumerator NoticeError(HttpStatusCode statusCode, int rescode) {

        // A whitelisted rescode skips the dialog entirely.
        if (PermitError(rescode)) {
            yield break;
        }

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            // The title and text come from the error master entry for the rescode.
            var errorInfo = WebErrorInfoMasterDataBundle.Get(rescode, true);

            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(errorInfo.dialogTitle_, DialogMessageFormat(statusCode, rescode, errorInfo.errorText_), "OK");
        }
    }

    /// <summary>
    /// NoticeError and OpenWWWUnknownErrorDialog route their text through here; it returns the
    /// given message.
    /// </summary>
    public static string DialogMessageFormat(HttpStatusCode statusCode, int rescode, string message) {
        return message;
    }

    /// <summary>
    /// エラーダイアログ出す
    /// </summary>
    /// <param name="rescode"></param>
    protected IEnumerator NoticeErrorPurchase(UnityEngine.Purchasing.PurchaseFailureReason reason, int rescode) {
        // Same whitelist check as NoticeError, but the master text is shown without going through
        // DialogMessageFormat.
        if (PermitError(rescode)) {
            yield break;
        }

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            var errorInfo = WebErrorInfoMasterDataBundle.Get(rescode, true);
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(errorInfo.dialogTitle_, errorInfo.errorText_, "OK");
        }
    }
    #endregion

    #region インスタンス変数
    /// <summary>
    /// クラスなので、キーストリングの保持は回避する
    /// サーバ側から、リクエストしたいRescode以外で返ってきた際は、
    /// Error情報にアクセスせず、なるべく早く、リクエストのアクセス処理を解除(Dispose)してくれるのが好ましい。
    /// このリストに登録したRescodeは、\GameServer\etc\webRequest.yml管理です(HTTPStatus_OK、200以外は入れないで)
    /// </summary>
    public List<int> rescodeWhiteList_ = new List<int>();

    /// <summary>
    /// レスポンス
    /// nullなので、swith文が必須です
    /// </summary>
    protected Responce result_;

    /// <summary>
    /// 失敗内容
    /// </summary>
    protected Exception exception_;

    /// <summary>
    /// 呼び出し通信
    /// </summary>
    private IObservable<Responce> stream_;

    /// <summary>
    /// 通信キャンセル
    /// </summary>
    protected BooleanDisposable cancel_;
    #endregion
}

/// <summary>
/// 通信タイムアウト等の、ダイアログ表示のみのアプリ一時停止
/// </summary>
public class OnNullPausedApp : Singleton<OnNullPausedApp>, IOnPausedApp {

    /// <summary>
    /// Every method ends at once, so until OnPausedApp is set, 401, 503, 425, 426 and 427 responses
    /// produce no UI or scene change.
    /// </summary>
    public IEnumerator OnMaintenance() {
        yield break;
    }

    public IEnumerator OnResourceUpdate425() {
        yield break;
    }

    public IEnumerator OnResourceUpdate426()  {
        yield break;
    }

    public IEnumerator OnForceAppUpdate()  {
        yield break;
    }

    public IEnumerator OnUnauthorized()  {
        yield break;
    }
}

////////////////////////////////////////////////////////////////////
/// OnPausedApp作成
////////////////////////////////////////////////////////////////////
public class OnPausedAppInTitle : Singleton<OnPausedAppInTitle>, IOnPausedApp {
    #region 実装
    public IEnumerator OnMaintenance() {
        const string title = "InMaintenanceDiagMsg";

        // Shows a simple id-based dialog and stays in the current scene.
        yield return SingletonBehaviour<TopDialogManager>.Instance
            .ShowSimpleWithId(title, null);
    }

    public IEnumerator OnResourceUpdate425() {
        yield break;
    }

    public IEnumerator OnResourceUpdate426()  {
        yield break;
    }

    public IEnumerator OnForceAppUpdate() {
        const string title = "RequestAppUpdateDiagTitle";
        const string message = "RequestAppUpdateDiagMsg";
        var selectLabel = "OK";
        var cancelLabel = "キャンセル";

        // Stays 0 unless the dialog callback sets it; only index 1 opens the store, and any other
        // value fades out and reloads the title.
        var selectIndex = 0;
        yield return SingletonBehaviour<TopDialogManager>.Instance
            .ShowYesNo(title.ToMixed(), message.ToMixed(), (resIndex) => { selectIndex = resIndex; }, selectLabel, cancelLabel);


        if (selectIndex == 1) {
            WebOperator.OpenStore();
        } else {
            if (SingletonBehaviour<FadeManager>.IsValid) {
                yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0.1f);
            }
            // The scene load is subscribed but not awaited, so this coroutine ends while the title
            // is still loading.
            ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).Subscribe();
        }
    }

    public IEnumerator OnUnauthorized()  {
        const string title = "UnauthorizedInTitleDiagTitle";
        const string message = "UnauthorizedInTitleDiagMsg";

        // Local save data is deleted before the dialog appears.
        SaveLoadUtility.DeleteByLocalAll();
        yield return SingletonBehaviour<TopDialogManager>.Instance
            .ShowOkWithId(title, message, null);
        yield break;
    }
    #endregion
}


/// <summary>
/// メニュー画面で使う
/// また、クエストシーン以外で使う
/// </summary>
public class OnPausedAppInMenu : Singleton<OnPausedAppInMenu>, IOnPausedApp {
    #region 実装
    /// <summary>
    /// Menu handlers follow one pattern: an optional dialog, a 0-second fade-out, and a title scene
    /// load that this coroutine waits for.
    /// </summary>
    public IEnumerator OnMaintenance() {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleMenuMaintenanceDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
    }

    /// <summary>
    /// A 425 in the menu is ignored.
    /// </summary>
    public IEnumerator OnResourceUpdate425() {
        yield break;
    }

    public IEnumerator OnResourceUpdate426()  {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleMenuResourceUpdateDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        // After the title scene has loaded, isDeleteQuestPauseData_ on MenuTitle.deliver_ is set
        // to true.
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();

        // クエスト中断データを消す
        MenuTitle.deliver_.isDeleteQuestPauseData_  = true;
    }

    public IEnumerator OnForceAppUpdate()  {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleMenuAppUpdateDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
        // The store is opened only after the title scene has finished loading.
        WebOperator.OpenStore();
    }

    public IEnumerator OnUnauthorized()  {
        const string title = "UnauthorizedDiagTitle";
        const string message = "UnauthorizedDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        // Unlike the title-screen handler, local data is deleted after the dialog is closed, then
        // the title scene is loaded.
        SaveLoadUtility.DeleteByLocalAll();
        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
    }
    #endregion
}


/// <summary>
/// クエスト画面で使う
/// </summary>
public class OnPausedAppInGame : Singleton<OnPausedAppInGame>, IOnPausedApp {
    #region 実装
    /// <summary>
    /// Quest handlers use the menu pattern, except that 425 also returns to the title.
    /// </summary>
    public IEnumerator OnMaintenance() {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleQuestMaintenanceDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
    }

    public IEnumerator OnResourceUpdate425() {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleQuestResourceUpdateDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        // After the 425 dialog the game returns to the title, but the quest pause-data flag is
        // left unchanged.
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
    }

    public IEnumerator OnResourceUpdate426()  {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleQuestDestructionResourceUpdateDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        // Only the 426 path sets the quest pause-data delete flag, after the title scene has
        // loaded.
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();

        // クエスト中断データを消す
        MenuTitle.deliver_.isDeleteQuestPauseData_ = true;
    }

    public IEnumerator OnForceAppUpdate()  {
        const string title = "GoTitleUpdateDiagTitle";
        const string message = "GoTitleQuestAppUpdateDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        // Unlike the menu version, a forced app update during a quest returns to the title without
        // opening the store.
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
    }

    public IEnumerator OnUnauthorized()  {
        const string title = "UnauthorizedDiagTitle";
        const string message = "UnauthorizedDiagMsg";

        if (SingletonBehaviour<TopDialogManager>.IsValid) {
            yield return SingletonBehaviour<TopDialogManager>.Instance
                .ShowOkWithId(title, message, null);
        }

        // As in the menu handler, local data is deleted only after the dialog and before the title
        // scene loads.
        SaveLoadUtility.DeleteByLocalAll();
        yield return FadeManager.StartFade(FadeManager.FadeType.FADE_OUT, 0f);
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine();
    }
    #endregion
}
