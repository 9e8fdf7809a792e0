/*
 * Request for shop/ensure-purchasable for one product id; the response says whether it can be
 * bought and gives a numeric reason.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopEnsurePurchasable : WebOperator.RequestMessage {
        public string product_id;

        public override string Path {
            get {
                return "shop/ensure-purchasable";
            }
        }
    }

    [Serializable]
    public class ResponseShopEnsurePurchasable {
        public bool is_purchasable;
        /// <summary>
        /// A plain int code; this file does not define what each value means.
        /// </summary>
        public int reason;
    }

}
