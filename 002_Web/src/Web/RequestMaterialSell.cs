/*
 * Request for material/sell, giving the material master id and the number to sell; the response
 * has no fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMaterialSell : WebOperator.RequestMessage {
        public int material_master_id;
        public int material_num;

        public override string Path {
            get {
                return "material/sell";
            }
        }
    }
    
    [Serializable]
    public class ResponseMaterialSell {
    }
}
