namespace Web {
    /// <summary>
    /// クエストサクセスリクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestSuccess : WebOperator.RequestMessage {
        /// <summary>
        /// クリアしたクエストのマスタID.
        /// </summary>
        public int quest_id;

        /// <summary>
        /// クリアしたミッションのマスタID.
        /// </summary>
        public int[] mission_ids;

        /// <summary> クエストスタートからクリアまでの移動距離. </summary>
        public float move_distance;

        /// <summary>
        /// Success path; mission_ids lists the missions cleared.
        /// </summary>
        public override string Path {
            get {
                return "quest/success";
            }
        }
    }

}
