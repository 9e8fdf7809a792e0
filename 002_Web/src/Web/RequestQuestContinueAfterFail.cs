/*
 * Request message holding only a quest ID, which the single constructor takes, for the
 * quest/continue-after-fail path.
 */
namespace Web {
    /// <summary>
    /// クエスト途中諦めの確認リクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestContinueAfterFail : WebOperator.RequestMessage {
        public int quest_id;

        public RequestQuestContinueAfterFail(int questId) {
            quest_id = questId;
        }

        public override string Path {
            get {
                return "quest/continue-after-fail";
            }
        }
    }
}
