using UniRx;
using Time = System.TimeSpan;

namespace Web {
    /// <summary>
    /// Base for present requests; the multi-quest share request overrides only its path and adds
    /// fields.
    /// </summary>
    [System.Serializable]
    public class RequestQuestPresent : WebOperator.RequestMessage {
        /// <summary>
        /// クエストのマスターID
        /// </summary>
        public int quest_id;

        /// <summary>
        /// reward_id is a string, unlike the numeric ids around it.
        /// </summary>
        public string reward_id;
        /// <summary>
        /// クエストに配置されているアクションポイントのマスタID.
        /// </summary>
        public int action_point_id;

        /// <summary>
        /// アクションポイントのキーナンバー.
        /// </summary>
        public int action_point_keycode;

        /// <summary>
        /// API URL.
        /// </summary>
        public override string Path { get { return "quest/present"; } }

    }
}
