/*
 * Request for message-box/get-viewable-message-id-list; it sends no fields, and the response holds
 * the ids of the viewable messages.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMessageBoxGetViewableMessageIdList : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "message-box/get-viewable-message-id-list";
            }
        }
    }
    
    [Serializable]
    public class ResponseMessageBoxGetViewableMessageIdList {
        public int[] message_ids;
    }
}
