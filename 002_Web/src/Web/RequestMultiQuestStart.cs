namespace Web {
    /// <summary>
    /// マルチクエストスタートリクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestMultiQuestStart : WebOperator.RequestMessage {
        /// <summary> Identifier for check. </summary>
        public int quest_id;

        /// <summary> Party identifier. </summary>
        public int yaorozu_party_id;

        /// <summary> The start longitude. </summary>
        public double start_longitude;

        /// <summary> The start latitude. </summary>
        public double start_latitude;

        /// <summary> ルームユニークID </summary>
        public string room_unique_id;

        /// <summary> 現在ホストかどうか. </summary>
        public bool is_host = false;

        /// <summary> The helper player info. </summary>
        public Player helper_player_info = null;

        /// <summary> The helper yaorozu information. </summary>
        public Yaorozu helper_yaorozu_info = null;

        /// <summary>
        /// Sends to the multi-quest start path; helper fields stay null unless a helper is chosen.
        /// </summary>
        public override string Path {
            get {
                return "multi-quest/start";
            }
        }
    }
}
