/*
 * Request for shop/extend-equipment by extend_num; the response returns the new equipment limit.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopExtendEquipment : WebOperator.RequestMessage {
        public int extend_num;

        public override string Path {
            get {
                return "shop/extend-equipment";
            }
        }
    }
    
    [Serializable]
    public class ResponseShopExtendEquipment {
        public int equipment_limit;
    }

}
