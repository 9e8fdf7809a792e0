/*
 * Request and response for friend/search: one player is looked up by unique id, and the response
 * returns nickname, rank, last login, helper and follow flags.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestFriendSearch : WebOperator.RequestMessage {
        public ulong target_unique_id;

        public override string Path {
            get {
                return "friend/search";
            }
        }
    }

    [Serializable]
    public class ResponseFriendSearch {
        public string nickname;
        public int rank;
        public string latest_login_time;
        /// <summary>
        /// Yaorozu here is the namespace-level type, not the nested one in
        /// ResponseSaveDataDownload.
        /// </summary>
        public Yaorozu help_yaorozu;
        public bool is_following;
        public bool is_follower;
    }

}
