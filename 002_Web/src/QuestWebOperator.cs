/*
 * Quest-only web operator that starts its own request loop when it is built and decides how
 * failures affect the UI and the running quest. Update shows the network indicator and repeats
 * Request while OnConnectTimeOut sets retry_ after its timeout dialog. In a finally block it then
 * sets Finish and hides the indicator. DisableUI skips both the indicator and the base
 * OnRequestBackword call. A server error whose rescode maps to Interrupt ends the quest through
 * MapBody.
 */
using System.Diagnostics;
using System.Net;
using UniRx;
using UnityEngine;

using Debug = UnityEngine.Debug;

/// <summary> クエスト専用WebOperator タイムアウトのハンドリングを規定する </summary>
public class QuestWebOperator<Responce> : BaseWebOperator<Responce> where Responce : new() {
    private QuestWebOperatorErrorFollow timeoutErrorFollow_ = QuestWebOperatorErrorFollow.Interrupt;
    private bool retry_;

    /// <summary> スタート時のリクエスト以外に使用する。ロード画面の表示/非表示はさせない。 </summary>
    public QuestWebOperator(WebOperator.RequestMessage request)
        : base(request) {
        Observable.FromCoroutine(Update).Subscribe();
    }

    public QuestWebOperator(WebOperator.RequestMessage request, QuestWebOperatorErrorFollow errorFollow)
        : this(request) {
        timeoutErrorFollow_ = errorFollow;
    }

    protected override System.Collections.IEnumerator OnConnectTimeOut() {
        yield return OpenWWWTimeOutDialog();
        retry_ = true;
    }

    protected override System.Collections.IEnumerator NoticeError(
        HttpStatusCode statusCode,
        int rescode
    ) {
        yield return base.NoticeError(statusCode, rescode);
        // Interrupt is decided here from the rescode, not from timeoutErrorFollow_.
        if (Web.Rescode.Rescode2ErrorFlow(rescode) == QuestWebOperatorErrorFollow.Interrupt) {
            if (SingletonBehaviour<MapBody>.Instance) {
                SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.Interrupt);
            }
        }
    }

    ///<summary> 継続エラー応答関数(継続フラグにより戻り値) </summary>
    protected override System.Collections.IEnumerator OnRequestBackword() {
        if (Error && timeoutErrorFollow_ != QuestWebOperatorErrorFollow.DisableUI) {
            NetworkIndicator.SetActive(false);
            yield return base.OnRequestBackword();
        }
    }

    private System.Collections.IEnumerator Update() {
        try {
            // The one-frame wait lets the two-argument constructor assign timeoutErrorFollow_
            // before it is read just below.
            yield return null;
            if (timeoutErrorFollow_ != QuestWebOperatorErrorFollow.DisableUI) {
                NetworkIndicator.SetActive(true);
            }
            do {
                retry_ = false;
                yield return Request();
            } while (retry_);
        } finally {
            Finish = true;
            if (timeoutErrorFollow_ != QuestWebOperatorErrorFollow.DisableUI) {
                NetworkIndicator.SetActive(false);
            }
        }
    }
}
