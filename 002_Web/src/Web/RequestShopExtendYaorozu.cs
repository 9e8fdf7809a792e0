/*
 * Request for shop/extend-yaorozu by extend_num; the response returns the new Yaorozu limit.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopExtendYaorozu : WebOperator.RequestMessage {
        public int extend_num;

        public override string Path {
            get {
                return "shop/extend-yaorozu";
            }
        }
    }
    
    [Serializable]
    public class ResponseShopExtendYaorozu {
        public int yaorozu_limit;
    }

}
