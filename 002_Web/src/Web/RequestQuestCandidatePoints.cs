/*
 * Request message listing the big block IDs whose candidate action points are fetched. It
 * overrides ResponseLogEnable to return false.
 */
namespace Web {
    /// <summary>
    /// クエスト候補地点エリアを取得するリクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestCandidatePoints : WebOperator.RequestMessage {
        public int[] big_block_ids;

        public override string Path {
            get {
                return "candidate-action-points/all/get";
            }
        }

        public override bool ResponseLogEnable {
            get {
                return false;
            }
        }

    }
}
