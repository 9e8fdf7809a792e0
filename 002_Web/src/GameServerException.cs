/*
 * Exception for failed game server calls that carries an int rescode beside the HTTP status and
 * text kept by the base class. The rescode is either given directly or parsed from the JSON error
 * body, and text that JsonUtility rejects leaves it at 0.
 */
using System;
using System.Net;
using UniRx;
using UnityEngine;

[Serializable]
public class FailedGameServerResponse {
    public string status;
    public string rescode;
    public string exception;
}

/// <summary> ゲームサーバーの戻り値判定などを行うクラスです。 </summary>
public class GameServerException : WWWErrorExceptionHolder {
    int rescode_;

    public GameServerException(HttpStatusCode statusCode, int rescode)
        : base(statusCode, string.Empty) {
        rescode_ = rescode;
    }

    public GameServerException(WWWErrorException value)
        : base(value) {
        FailedGameServerResponse content = null;
        try { content = JsonUtility.FromJson<FailedGameServerResponse>(Text); } catch (ArgumentException) { }
        if (content != null && content.rescode != null) {
            // A missing rescode, no underscore or a non-numeric part leaves 0.
            var parts = content.rescode.Split('_');
            // The number after the first underscore is used, so "E_1203" gives 1203 and "E_1203_x"
            // also gives 1203.
            int.TryParse(parts.Length > 1 ? parts[1] : string.Empty, out rescode_);
        }
    }

    public override int ContentsRescode {
        get {
            return rescode_;
        }
    }
}
