using System;
using System.Net;
using UniRx;
using UnityEngine;

[Serializable]
public class FailedGameServerResponse {
    /// <summary>
    /// rescode comes as a string, for example "E_1234", and the part after the first underscore
    /// gives 1234.
    /// </summary>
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
        var content = JsonUtility.FromJson<FailedGameServerResponse>(Text);
        if (content != null) {
            // Throws if rescode is null or has no underscore; a non-numeric part leaves 0.
            int.TryParse(content.rescode.Split('_')[1], out rescode_);
        }
    }

    public override int ContentsRescode {
        get {
            return rescode_;
        }
    }
}
