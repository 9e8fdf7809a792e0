/*
 * Request message for gathering at a quest action point, sent to quest/action/gather. The
 * gather_type string and map_item_id are passed through as set by the caller, with no checks in
 * this class.
 */
namespace Web {
    [System.Serializable]
    public class RequestQuestActionGather : WebOperator.RequestMessage {
        /// <summary>
        /// クエストのマスターID
        /// </summary>
        public int quest_id;

        /// <summary>
        /// クエストに配置されているアクションポイントのマスタID.
        /// </summary>
        public int action_point_id;

        public int gather_id;

        public string gather_type;
        public int map_item_id;

        /// <summary>
        /// アクションポイントのキーナンバー.
        /// </summary>
        public int action_point_keycode;

        public override string Path {
            get {
                return "quest/action/gather";
            }
        }
    }
}
