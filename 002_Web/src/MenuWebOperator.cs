/*
 * Keeps menu screens blocked while a web request runs. MenuWebOperator runs Construct from each
 * constructor. Construct finds the CanvasGroup on "MenuBasePref/Canvas", adding one if needed, and
 * starts the Update coroutine. Update turns on the network indicator, stops the canvas from taking
 * raycasts and waits for Request. In a finally block it restores raycasts, sets Finish and hides
 * the indicator. MenuTapGuard and MenuNetworkIndicateGuard do the same blocking by hand for the
 * life of a using scope; the second also shows the indicator, and both undo their changes in
 * Dispose.
 */
using System.Collections;
using UnityEngine;
using System;
using UniRx;
using Web;

public class MenuWebOperator<Responce> : BaseWebOperator<Responce>
    where Responce : new() {
    /// <summary>
    /// Stays null when "MenuBasePref/Canvas" is not found; each use checks for null, so the request
    /// still runs, just without blocking taps.
    /// </summary>
    CanvasGroup group_;

    public MenuWebOperator(WebOperator.RequestMessage request,string dataVersion, string appVersion)
        : base(Singleton<UserIdentifier.Body>.Instance.guestId_, request, dataVersion, appVersion) {
        Construct();
    }
    public MenuWebOperator(WebOperator.RequestMessage request)
        : base(Singleton<UserIdentifier.Body>.Instance.guestId_, request) {
        Construct();
    }
    /// <summary>
    /// Takes a ready-made response stream instead of a request message; Construct still runs, so
    /// the same blocking and indicator handling apply.
    /// </summary>
    public MenuWebOperator(IObservable<Responce> stream)
        : base(stream) {
        Construct();
    }

    /// <summary>通信タイムアウト時</summary>
    protected override IEnumerator OnConnectTimeOut() {
        yield return OpenWWWTimeOutDialog();
    }

    /// <summary>エラーからの回復時に呼ばれる</summary>
    protected override IEnumerator OnRequestBackword() {
        // Hides the indicator before the base recovery runs, so it doesn't stay visible while
        // recovery is shown.
        NetworkIndicator.SetActive(false);

        yield return base.OnRequestBackword();
    }

    /// <summary>
    /// 通信アップデート
    /// </summary>
    /// <returns></returns>
	IEnumerator Update() {
        try {
            NetworkIndicator.SetActive(true);
            if (group_ != null) {
                group_.blocksRaycasts = false;
            }

            // The finally block below runs even if Request throws, so taps are restored and Finish
            // is set on failure too.
            yield return Request();
        } finally {
            if (group_ != null) {
                group_.blocksRaycasts = true;
            }
            Finish = true;

            NetworkIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    void Construct() {
        // This lookup-or-add sequence is repeated in both guard classes below; any change to the
        // canvas path has to be made in all three places.
        var parent = GameObject.Find("MenuBasePref/Canvas");
        if(parent != null) {
            group_ = parent.GetComponent<CanvasGroup>();
            if(group_ == null) {
                group_ = parent.AddComponent<CanvasGroup>();
            }
        }

        // Starts the request as soon as the object is constructed; the subscription is not stored,
        // so nothing here can cancel it.
        Observable.FromCoroutine(Update).Subscribe();
    }

}

/// <summary>
/// Use in a using block: the constructor blocks taps on the menu canvas and Dispose re-enables
/// them.
/// </summary>
public class MenuTapGuard:System.IDisposable {
    CanvasGroup group_;
    public MenuTapGuard() {
        var parent = GameObject.Find("MenuBasePref/Canvas");
        if(parent != null) {
            group_ = parent.GetComponent<CanvasGroup>();
            if(group_ == null) {
                group_ = parent.AddComponent<CanvasGroup>();
            }
            // Taps on the menu canvas are blocked until this guard is disposed.
            group_.blocksRaycasts = false;
        }
    }

    public void Dispose() {
        if(group_ != null) {
            // Sets blocksRaycasts to true unconditionally, so if guards or menu requests overlap,
            // the first one to end re-enables taps for all of them.
            group_.blocksRaycasts = true;
        }
    }
}
/// <summary>
/// Like MenuTapGuard, but it also shows the network indicator for the duration of the scope.
/// </summary>
public class MenuNetworkIndicateGuard:System.IDisposable {
    CanvasGroup group_;
    public MenuNetworkIndicateGuard() {
        var parent = GameObject.Find("MenuBasePref/Canvas");
        if(parent != null) {
            group_ = parent.GetComponent<CanvasGroup>();
            if(group_ == null) {
                group_ = parent.AddComponent<CanvasGroup>();
            }
            group_.blocksRaycasts = false;
        }
        // The indicator stays on until Dispose switches it off.
        NetworkIndicator.SetActive(true);
    }

    public void Dispose() {
        if(group_ != null) {
            group_.blocksRaycasts = true;
        }
        NetworkIndicator.SetActive(false);

    }
}
