/*
 * Request for yaorozu/sell with the ids of the Yaorozu to sell; the response has no fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestYaorozuSell : WebOperator.RequestMessage {
        public int[] target_yaorozu_ids;

        public override string Path {
            get {
                return "yaorozu/sell";
            }
        }
    }
    
    [Serializable]
    public class ResponseYaorozuSell {
    }

}
