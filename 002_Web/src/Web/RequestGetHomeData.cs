/*
 * Request for get-home-data, sending the platform; the response returns message box ids and the
 * banner master data version.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestGetHomeData : WebOperator.RequestMessage {
        public string platform;

        public override string Path {
            get {
                return "get-home-data";
            }
        }
    }

    [Serializable]
    public class ResponseGetHomeData {
        public int[] message_box_id_list;
        public string banner_master_data_version;
    }
}
