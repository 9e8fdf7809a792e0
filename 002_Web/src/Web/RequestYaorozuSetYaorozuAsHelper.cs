/*
 * Request for yaorozu/set-yaorozu-as-helper, which names one Yaorozu id; the response has no
 * fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestYaorozuSetYaorozuAsHelper : WebOperator.RequestMessage {
        public int yaorozu_id;

        public override string Path {
            get {
                return "yaorozu/set-yaorozu-as-helper";
            }
        }
    }
    
    [Serializable]
    public class ResponseYaorozuSetYaorozuAsHelper {
    }

}
