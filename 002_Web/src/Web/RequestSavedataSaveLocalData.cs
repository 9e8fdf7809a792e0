/*
 * Request for savedata/save-local-data, which uploads one contents string; the response has no
 * fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestSavedataSaveLocalData : WebOperator.RequestMessage {
        public string contents;

        public override string Path {
            get {
                return "savedata/save-local-data";
            }
        }
    }
    
    [Serializable]
    public class ResponseSavedataSaveLocalData {
    }

}
