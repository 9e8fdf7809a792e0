/*
 * Request for yaorozu/change-equipment, which names the target Yaorozu and the two equipment ids
 * to set; the response has no fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestYaorozuChangeEquipment : WebOperator.RequestMessage {
        public int target_yaorozu_id;
        public int equipment1_id;
        public int equipment2_id;

        public override string Path {
            get {
                return "yaorozu/change-equipment";
            }
        }
    }
    
    [Serializable]
    public class ResponseYaorozuChangeEquipment {
    }

}
