/*
 * Request message with the quest ID and the distance moved since the quest resumed, for
 * quest/retire.
 */
namespace Web {
    /// <summary>
    /// クエストリタイアー確認リクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestRetire : WebOperator.RequestMessage {
        public int quest_id;
        /// <summary> クエスト再開時からの移動距離。 </summary>
        public float move_distance;

        public override string Path {
            get {
                return "quest/retire";
            }
        }
    }
}
