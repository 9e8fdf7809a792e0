/*
 * Response to a quest start. It carries the quest password and the active events, split into
 * events the player is not a target of and the one scheduled event they are. It also lists pairs
 * of an action point master ID and a num for points that have no placement data.
 */
namespace Web {
    /// <summary>
    /// クエストスタートレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestStart {
        /// <summary>
        /// クエスト用パスワード
        /// </summary>
        public string password;

        [System.Serializable]
        public class ActiveEvent {
            /// <summary>
            /// イベント(自分が参加対象外)
            /// </summary>
            public int[] active_event_master_ids;
            /// <summary>
            /// 時限イベント(自分が参加対象)
            /// </summary>
            public int in_schedule_event_master_id;
        }
        /// <summary>
        /// 現在のイベント情報
        /// </summary>
        public ActiveEvent active_events;

        [System.Serializable]
        public class FreeMapActionPoint {
            public int action_point_master_id;
            public int num;
        }

        /// <summary>
        /// 配置情報無し用アクションポイント情報一覧
        /// </summary>
        public FreeMapActionPoint[] free_map_action_points;
    }

}
