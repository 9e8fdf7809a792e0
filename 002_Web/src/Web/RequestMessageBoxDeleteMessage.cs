/*
 * Request for message-box/delete-message: one message id is sent, and the response returns the ids
 * that were deleted as an array.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMessageBoxDeleteMessage : WebOperator.RequestMessage {
        public int message_id;

        public override string Path {
            get {
                return "message-box/delete-message";
            }
        }
    }
    
    [Serializable]
    public class ResponseMessageBoxDeleteMessage {
        public int[] deleted_message_ids;
    }

}
