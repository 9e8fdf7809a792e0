/*
 * Request for helper-select; it sends no fields, and the response pairs each candidate helper's
 * player info with that helper's Yaorozu.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestHelperSelect : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "helper-select";
            }
        }
    }
    
    [Serializable]
    public class ResponseHelperSelect {
        [Serializable]
        public class HelperInfo {
            /// <summary>
            /// Player and Yaorozu are namespace-level types.
            /// </summary>
            public Player player_info;
            public Yaorozu yaorozu_info;
        }

        public HelperInfo[] helper_info;
    }

}
