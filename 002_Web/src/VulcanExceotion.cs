/*
 * Exception for failed Vulcan requests that holds an int rescode, either given directly or read
 * from the JSON error body. Body text that JsonUtility rejects with ArgumentException is ignored
 * and leaves the rescode at 0.
 */
using System;
using System.Net;
using UniRx;
using UnityEngine;

[Serializable]
public class FailedVulcanResponce {
    public string error;
    public int rescode;
}

public class VulcanExceotion : WWWErrorExceptionHolder {
    int rescode_;

    public VulcanExceotion(HttpStatusCode statusCode, int rescode)
        : base(statusCode, string.Empty) {
        rescode_ = rescode;
    }

    public VulcanExceotion(WWWErrorException value)
        : base(value) {
        try {
            var content = JsonUtility.FromJson<FailedVulcanResponce>(Text);
            if (content != null) {
                rescode_ = content.rescode;
            }
        } catch (ArgumentException) {
        }
    }

    public override int ContentsRescode {
        get {
            return rescode_;
        }
    }
}
