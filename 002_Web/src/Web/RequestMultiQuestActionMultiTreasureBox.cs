/*
 * Request for multi-quest/action/multi-treasure-box, identifying the quest, action point, box,
 * member count and keys. The response says whether the box unlocked and gives each player's
 * reward, keyed by player unique id.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMultiQuestActionMultiTreasureBox : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int treasure_box_id;
        public int member_count;
        public int action_point_keycode;
        public int unique_variable_id;

        public override string Path {
            get {
                return "multi-quest/action/multi-treasure-box";
            }
        }
    }
    
    [Serializable]
    public class ResponseMultiQuestActionMultiTreasureBox {
        [Serializable]
        public class PlayerReward {
            /// <summary>
            /// This is a ulong, like the other player unique ids in these requests.
            /// </summary>
            public ulong player_unique_id;
            public Reward reward_info;
        }

        public bool is_unlocked;
        public PlayerReward[] rewards;
    }

}
