/*
 * Request message naming a quest and the ulong unique ID of the player to remove, sent to
 * multi-quest/kick-multi-player.
 */
namespace Web {
    /// <summary>
    /// マルチ募集中のクエストメンバーを削除するリクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestkickMultiPlayer : WebOperator.RequestMessage {
        /// <summary> クエストマスタID </summary>
        public int quest_id;

        /// <summary> 削除するプレイヤーのフレンズID </summary>
        public ulong target_player_unique_id;

        public override string Path {
            get {
                return "multi-quest/kick-multi-player";
            }
        }
    }
}
