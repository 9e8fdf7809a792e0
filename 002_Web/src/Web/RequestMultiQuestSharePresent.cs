/*
 * Quest present request with an added shared unique variable ID and a sequence_no that defaults to
 * -1, sent to multi-quest/share-present.
 */
namespace Web {
    [System.Serializable]
    public class RequestMultiQuestSharePresent : RequestQuestPresent {
        /// <summary>
        /// 共用のユニーク変数ID(宝箱マスターでのみ使用)
        /// </summary>
        public int unique_variable_id;

        public int sequence_no = -1;

        public override string Path {
            get {
                return "multi-quest/share-present";
            }
        }
    }
}
