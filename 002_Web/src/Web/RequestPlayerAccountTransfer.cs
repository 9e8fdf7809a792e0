/*
 * Request for player-account/transfer, which sends a server signature, the new device id, and the
 * old guest and device ids with the platform; the response returns one contents string.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestPlayerAccountTransfer : WebOperator.RequestMessage {
        public string server_sign;
        public string device_id;
        public string old_guest_id;
        public string old_device_id;
        public string platform;

        public override string Path {
            get {
                return "player-account/transfer";
            }
        }
    }

    [Serializable]
    public class ResponsePlayerAccountTransfer {
        public string contents;
    }

}
