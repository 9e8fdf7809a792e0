/*
 * Request for player-account/create with a nickname and platform; the response returns the new
 * account's unique id as a string.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestPlayerAccountCreate : WebOperator.RequestMessage {
        public string nickname;
        public string platform;
        public override string Path {
            get {
                return "player-account/create";
            }
        }
    }
    
    [Serializable]
    public class ResponsePlayerAccountCreate {
        public string unique_id;
    }

}
