/*
 * Entry type for RequestQuestActionBattle.enemy_group_info, whose constructor copies its three
 * arguments into the snake_case fields.
 */
using System;

namespace Web {
    [Serializable]
    public class EnemyGroupInfo {
        public string aragami_id;
        public int dropped_num;
        public bool is_liked;

        public EnemyGroupInfo(string aragamiId, int itemDropNum, bool isLiked) {
            aragami_id = aragamiId;
            dropped_num = itemDropNum;
            is_liked = isLiked;
        }
    }
}
