/*
 * Request for player-account/edit-name; the class has no fields of its own, and the response is
 * empty.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestPlayerAccountEditName : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "player-account/edit-name";
            }
        }
    }
    
    [Serializable]
    public class ResponsePlayerAccountEditName {
    }

}
