/*
 * Request for yaorozu/compound for one target Yaorozu and a target rank; the response has no
 * fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestYaorozuCompound : WebOperator.RequestMessage {
        public int target_yaorozu_id;
        public int target_rank;

        public override string Path {
            get {
                return "yaorozu/compound";
            }
        }
    }
    
    [Serializable]
    public class ResponseYaorozuCompound {
    }

}
