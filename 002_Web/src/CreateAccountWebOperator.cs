/*
 * Chains the server calls that create a player account into a single observable. A guest id is
 * requested first, and it is reused for a version check (data version "-1" plus the app version).
 * The last version-check response supplies the game server URL, and the account-create call is
 * then sent with the nickname and platform. The returned unique_id is parsed into the telemetry
 * player id and returned alongside the guest id.
 */
using System;
using UniRx;
using Web;

/// <summary>
/// アカウント生成時の、Web通信
/// </summary>
public static class CreateAccountWebOperator  {
    public class Result {
        // 通信で取ったguestId
        public string guestId_;
        // 通信で取ったuniqueId
        public string uniqueId_;
    }
    
    /// <summary>
    /// アカウント生成リクエスト
    /// </summary>
    /// <param name="nickname"></param>
    /// <returns></returns>
    public static IObservable<Result> Request(string nickname) {
        // Captured by the later lambdas, so the version check and the account-create call use the
        // guest id from the first response.
        var guestid = string.Empty;
        return WebOperator.RequestGuestId().SelectMany((responce) => {
                guestid = responce.guest_id;
                return WebOperator.Request<ResponseVersionCheck>(guestid, new RequestVersionCheck(),
                    "-1", UnityEngine.Application.version);
            }).Concat().Last().SelectMany((responce) => {
                // Set before the account-create request is built, so that request goes to the
                // server named by the version check.
                WebOperator.GameServerUrl = responce.server_url;

                return WebOperator.Request<ResponsePlayerAccountCreate>(
                    guestid, new RequestPlayerAccountCreate {
                        nickname    = nickname,
                        platform    = Web.Utility.Platform()
                    });
            }).Last().Select((responce) => {
                // unique_idを、Telemetryマネージャに登録;
                Singleton<Telemetry.MessageBuilder>.Instance.PlayerUniqueID = ulong.Parse(responce.unique_id);

                // プレイヤーガードをリターンに含める
                return new Result {
                    guestId_ = guestid,
                    uniqueId_ = responce.unique_id,
                };
            });
    }
}
