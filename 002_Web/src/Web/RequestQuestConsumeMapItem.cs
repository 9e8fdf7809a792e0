/*
 * Request message naming an item by its type string, ID and count to consume during a quest, for
 * quest/consume-map-item.
 */
namespace Web {
    /// <summary> マップ上アイテム消費リクエスト </summary>
    [System.Serializable]
    public class RequestQuestConsumeMapItem : WebOperator.RequestMessage {
        /// <summary> Identifier for check. </summary>
        public int quest_id;

        public string item_type;
        public int item_id;
        public int item_num;

        public override string Path {
            get {
                return "quest/consume-map-item";
            }
        }
    }

}
