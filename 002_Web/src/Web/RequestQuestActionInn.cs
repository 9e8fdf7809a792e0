namespace Web {
    /// <summary> 宿アクションポインリクエスト. </summary>
    [System.Serializable]
    public class RequestQuestActionInn : WebOperator.RequestMessage {
        /// <summary>
        /// クエストのマスターID
        /// </summary>
        public int quest_id;

        /// <summary>
        /// クエストに配置されているアクションポイントのマスタID.
        /// </summary>
        public int action_point_id;

        /// <summary>
        /// 宿マスタのマスタID.
        /// </summary>
        public int inn_id;

        /// <summary>
        /// アクションポイントのキーナンバー.
        /// </summary>
        public int action_point_keycode;

        /// <summary>
        /// Empty-bodied response follows; the inn action returns no data.
        /// </summary>
        public override string Path {
            get {
                return "quest/action/inn";
            }
        }
    }
}
