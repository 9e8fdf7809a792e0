/*
 * Request for shop/restore-questcp; it sends no fields, and the response returns the cp value.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopRestoreQuestcp : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "shop/restore-questcp";
            }
        }
    }

    [Serializable]
    public class ResponseShopRestoreQuestcp {
        public int cp;
    }

}
