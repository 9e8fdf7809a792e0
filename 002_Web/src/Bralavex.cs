/*
 * Runs Bralavex account requests as coroutines: each method builds an observable request chain,
 * wraps it in a MenuWebOperator, yields it and then reports the outcome. Login and Signup report
 * through an optional Action<bool> by way of one of the two Frame helpers, and the helper with a
 * title and message first waits on a success dialog. AccountTransfer instead writes into a
 * ResultAccountTransfer that the caller supplies, and it also overwrites
 * WebOperator.GameServerUrl.
 */
using System;
using System.Collections;
using UniRx;
using BralavexResponse = Bralavex.ResultAccountTransfer;

public static class Bralavex {

    /// <summary>
    /// Body values are mapped to CUnit.Default to match MenuWebOperator&lt;CUnit&gt;. The callback
    /// gets true when the operator ends without Error and false otherwise, and a null callback is
    /// skipped.
    /// </summary>
    static IEnumerator Frame(System.IObservable<UniRx.Unit> body, Action<bool> callback) {
        var webOperator = new MenuWebOperator<CUnit>(body.Select(_ => CUnit.Default));
        yield return webOperator;
        if (!webOperator.Error) {
            if (callback != null) {
                callback(true);
            }
        } else {
            if (callback != null) {
                callback(false);
            }
        }
    }

    static IEnumerator Frame(System.IObservable<UniRx.Unit> body, string successTitle, string successMessage, Action<bool> callback) {
        var webOperator = new MenuWebOperator<CUnit>(body.Select(_ => CUnit.Default));
        yield return webOperator;

        if (!webOperator.Error) {
            // Without a TopDialogManager no dialog is shown, but the callback still gets true;
            // with one, the callback waits until ShowSimple has run.
            if (SingletonBehaviour<TopDialogManager>.IsValid) {
                yield return SingletonBehaviour<TopDialogManager>.Instance.ShowSimple(successTitle, successMessage);
            }

            if (callback != null) {
                callback(true);
            }
        } else {
            if (callback != null) {
                callback(false);
            }
        }
    }

    public static IEnumerator Login(string email, string password, Action<bool> callback) {
        yield return Frame(WebOperator.LorrevioAccountCheckId(email, password), callback);
    }

    public static IEnumerator Login(string guestId, string email, string password, Action<bool> callback) {
        yield return Frame(
            WebOperator.LoginBralavex(guestId, email, password),
            MixedTextMasterData.GetValue("SaveBralavexLoginSuccessTitle"),
            MixedTextMasterData.GetValue("SaveBralavexLoginSuccessMessage"),
            callback
        );
    }

    public static IEnumerator Signup(string guestId, string email, string password, Action<bool> callback = null) {
        yield return Frame(
            WebOperator.LorrevioSignup(guestId, email, password),
            MixedTextMasterData.GetValue("RegisterBralavexSuccessTitle"),
            MixedTextMasterData.GetValue("RegisterBralavexSuccessMessage"),
            callback
        );
    }

    /// <summary> アカウント引継ぎ </summary>
    public static IEnumerator AccountTransfer(BralavexResponse result, string email, string password) {
        // A null result makes this a no-op. Error starts as true, so the caller sees a failure
        // unless the whole chain completes without error.
        if (result != null) {
            result.Error = true;
            string guestid = string.Empty;
            // Order matters here. A new guest ID is fetched and kept in guestid, and a version
            // check is sent under it. Last keeps the final response, and its server_url becomes
            // WebOperator.GameServerUrl before the transfer request for this device, email and
            // password is built.
            var body =
                WebOperator.RequestGuestId()
                    .SelectMany((responce) => {
                        guestid = responce.guest_id;
                        return WebOperator.Request<Web.ResponseVersionCheck>(
                            guestid,
                            new Web.RequestVersionCheck(),
                            "-1",
                            UnityEngine.Application.version);
                    })
                    .Concat()
                    .Last()
                    .SelectMany((responce) => {
                        WebOperator.GameServerUrl = responce.server_url; // 取得
                        return WebOperator.AccountTransfer(
                                guestid,
                                WebOperator.DeviceUniqueIdentifier(),
                                email,
                                password
                            );
                    })
                    .Concat()
                    .Select(_ => CUnit.Default);

            var webOperator = new MenuWebOperator<CUnit>(body);
            yield return webOperator;
            result.Error = webOperator.Error;
            if (!result.Error) {
                // GuestID changes only on success, and then to the ID fetched in the first step.
                result.GuestID = guestid;
            }
        }
    }

    public class ResultAccountTransfer {
        public ResultAccountTransfer() { }

        public bool Error { get; set; }
        public string GuestID { get; set; }
    }
}
