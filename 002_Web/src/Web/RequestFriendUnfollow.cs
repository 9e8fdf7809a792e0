/*
 * Request for friend/unfollow, carrying the target player's unique id; the response has no fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestFriendUnfollow : WebOperator.RequestMessage {
        public ulong target_unique_id;

        public override string Path {
            get {
                return "friend/unfollow";
            }
        }
    }
    
    [Serializable]
    public class ResponseFriendUnfollow {
    }

}
