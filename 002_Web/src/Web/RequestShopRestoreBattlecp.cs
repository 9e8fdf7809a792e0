/*
 * Request for shop/restore-battlecp; it sends no fields, and the response returns the cp value.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopRestoreBattlecp : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "shop/restore-battlecp";
            }
        }
    }

    [Serializable]
    public class ResponseShopRestoreBattlecp {
        public int cp;
    }

}
