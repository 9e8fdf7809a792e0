namespace Web {
    /// <summary>
    /// クエスト一時中断リクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestPause : WebOperator.RequestMessage {
        /// <summary> Identifier for check. </summary>
        public int quest_id;
        /// <summary> クエスト再開時からの移動距離。 </summary>
        public float move_distance;

        /// <summary>
        /// Pause path; the server stores the distance moved so far.
        /// </summary>
        public override string Path {
            get {
                return "quest/pause";
            }
        }
    }
}
