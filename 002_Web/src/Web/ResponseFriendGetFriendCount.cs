/*
 * Friend count response that inherits every field of the player detail FriendInfo.
 */
using System;

namespace Web {
    [Serializable]
    public class ResponseFriendGetFriendCount : ResponseSavedataGetPlayerDetail.FriendInfo {
    }
}
