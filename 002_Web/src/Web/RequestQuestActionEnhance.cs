/*
 * Request message naming an earth treasure, a target yaorozu and a target rank at a quest action
 * point. Its path is quest/action/earth-treasure.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestActionEnhance : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int action_point_keycode;
        public int earth_treasure_id;
        public int target_yaorozu_id;
        public int target_rank;

        public override string Path {
            get {
                return "quest/action/earth-treasure";
            }
        }
    }
}
