/*
 * Request for savedata/edit-player-name with the new nickname; the response has no fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestSavedataEditPlayerName : WebOperator.RequestMessage {
        public string nickname;

        public override string Path {
            get {
                return "savedata/edit-player-name";
            }
        }
    }
    
    [Serializable]
    public class ResponseSavedataEditPlayerName {
    }

}
