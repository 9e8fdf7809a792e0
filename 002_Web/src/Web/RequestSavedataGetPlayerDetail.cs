/*
 * Request for savedata/get-player-detail; it sends no fields. The response splits into player
 * info, friend counts, lifetime records and quest activity counts.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestSavedataGetPlayerDetail : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "savedata/get-player-detail";
            }
        }
    }

    [Serializable]
    public class ResponseSavedataGetPlayerDetail {
        /// <summary>
        /// Has the same core fields as the save-data PlayerInfo, plus counts of Yaorozu, equipment
        /// and material types instead of birthday and login time.
        /// </summary>
        [Serializable]
        public class PlayerInfo {
            public ulong unique_id;
            public string nickname;
            public int rank;
            public int zenny;
            public int free_spirit_ball;
            public int value_spirit_ball;
            public int equipment_limit;
            public int yaorozu_count;
            public int equipment_count;
            public int material_type_count;
        }
        /// <summary>
        /// ResponseFriendGetFriendCount inherits this class, so any field added here also changes
        /// that response.
        /// </summary>
        [Serializable]
        public class FriendInfo {
            public int following_count;
            public int follower_count;
            public int friend_bilateral_count;
        }
        [Serializable]
        public class PlayerRecord {
            public int login_count;
            /// <summary>
            /// A double, unlike the int counters around it.
            /// </summary>
            public double total_move_distance;
        }
        [Serializable]
        public class QuestRecord {
            /// <summary>
            /// Each field counts one kind of quest activity: entries, multi-quest entries, battles,
            /// the three gathering types and treasure boxes.
            /// </summary>
            public int quest_enter;
            public int multi_quest_enter;
            public int quest_battle;
            public int quest_gather_mining;
            public int quest_gather_insectcatch;
            public int quest_gather_fishing;
            public int quest_treasure_box;
        }

        public PlayerInfo player_info;
        public FriendInfo friend_info;
        public PlayerRecord player_record;
        public QuestRecord quest_record;
    }

}
