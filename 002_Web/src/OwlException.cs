/*
 * Exception for failed Owl requests that carries an int rescode, either given directly or read
 * from the JSON error body. If parsing yields no object, the rescode stays 0.
 */
using System;
using System.Net;
using UniRx;
using UnityEngine;

[System.Serializable]
public class FailedOwlResponce {
    public string error;
    public int rescode;
}

/// <summary> AHクラスのWebOperatorの戻り値判定などを行うクラスです。 </summary>
public class OwlException : WWWErrorExceptionHolder {
    int rescode_;

    public OwlException(HttpStatusCode statusCode, int rescode)
        : base(statusCode, string.Empty) {
        rescode_ = rescode;
    }

    public OwlException(WWWErrorException value)
        : base(value) {
        var content = JsonUtility.FromJson<FailedOwlResponce>(Text);
        if (content != null) {
            rescode_ = content.rescode;
        }
    }

    public override int ContentsRescode {
        get {
            return rescode_;
        }
    }
}
