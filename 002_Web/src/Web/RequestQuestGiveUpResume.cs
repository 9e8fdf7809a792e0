/*
 * Request message with a quest ID and a move_distance float, sent to quest/give-up-resume; the
 * caller fills both fields.
 */
namespace Web {
    /// <summary>
    /// クエスト途中諦めの確認リクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestGiveUpResume : WebOperator.RequestMessage {
        public int quest_id;
        /// <summary> クエスト再開時からの移動距離。 </summary>
        public float move_distance;

        public override string Path {
            get {
                return "quest/give-up-resume";
            }
        }
    }
}
