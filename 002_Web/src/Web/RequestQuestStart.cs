namespace Web {
    /// <summary>
    /// クエストスタートリクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestStart : WebOperator.RequestMessage {
        /// <summary>
        /// クエストマスタID.
        /// </summary>
        public int quest_id;

        /// <summary>
        /// 御霊パーティID.
        /// </summary>
        public int yaorozu_party_id;

        /// <summary>
        /// スタート地点経度.
        /// </summary>
        public double start_longitude;

        /// <summary>
        /// スタート地点緯度.
        /// </summary>
        public double start_latitude;

        /// <summary>
        /// ヘルプのプレイヤー情報.
        /// </summary>
        public Player helper_player_info;

        /// <summary>
        /// ヘルパーの御霊情報.
        /// </summary>
        public Yaorozu helper_yaorozu_info;

        /// <summary> イベントクエストスタート時のモード(default, event_boss,...)  </summary>
        public string event_quest_mode;

        /// <summary>
        /// event_quest_mode selects the event start mode.
        /// </summary>
        public override string Path {
            get {
                return "quest/start";
            }
        }
    }
}
