/*
 * Request for yaorozu/create-yaorozu-grace-matching with one master id; the response has no
 * fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestYaorozuCreateYaorozuGraceMatching : WebOperator.RequestMessage {
        public int yaorozu_grace_matching_master_id;

        public override string Path {
            get {
                return "yaorozu/create-yaorozu-grace-matching";
            }
        }
    }
    
    [Serializable]
    public class ResponseYaorozuCreateYaorozuGraceMatching {
    }

}
