/*
 * Request for shop/get-product-list; the response lists product ids as strings and whether a
 * birthday is registered.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopGetProductList : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "shop/get-product-list";
            }
        }
    }
    
    [Serializable]
    public class ResponseShopGetProductList {
        public string[] products;
        public bool is_birthday_registered;
    }

}
