/*
 * Request message holding only the quest ID to resume, sent to quest/resume; the caller sets the
 * field.
 */
namespace Web {
    /// <summary>
    /// クエスト途中再開リクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestResume : WebOperator.RequestMessage {
        /// <summary> 再開するクエストマスターID </summary>
        public int quest_id;

        public override string Path {
            get {
                return "quest/resume";
            }
        }
    }
}
