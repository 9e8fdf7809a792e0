/*
 * Request message for a quest battle that names the quest, action point and action, the active
 * party member IDs, and the enemy group with its EnemyGroupInfo entries.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestActionBattle : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int action_id;
        public int[] active_party_member;
        public int enemy_group_id;
        public EnemyGroupInfo[] enemy_group_info;
        public int action_point_keycode;

        public override string Path {
            get {
                return "quest/action/battle";
            }
        }
    }
}
