/*
 * Request message carrying only a quest ID, which its single constructor sets, for
 * quest/continue-battle.
 */
namespace Web {
    /// <summary> クエスト敗北後のコンティニューリクエスト. </summary>
    [System.Serializable]
    public class RequestQuestBattleContinue : WebOperator.RequestMessage {
        public int quest_id;

        public RequestQuestBattleContinue(int questId) {
            quest_id = questId;
        }

        public override string Path {
            get {
                return "quest/continue-battle";
            }
        }
    }
}
