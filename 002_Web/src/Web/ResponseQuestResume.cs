using System;

namespace Web {
    /// <summary>
    /// クエスト途中再開レスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestResume {

        /// <summary>
        /// Saved state of the quest being resumed.
        /// </summary>
        [System.Serializable]
        public class QuestStatus {
            public bool has_continued;
            /// <summary>
            /// 現在クエストに参加しているパーティメンバーのパスワード.
            /// </summary>
            public string password;
            /// <summary>
            /// クエストを誰かと一緒に受けているか(クエストパーティ).現在は使われていない
            /// </summary>
            public int yaorozu_party_id;
            /// <summary>
            /// クエストに付随して開催中の時限イベント(クエストを開始したユーザ本人が参加対象の時限イベント)マスタID.
            /// </summary>
            public int in_schedule_event_master_id;

            /// <summary>
            /// クエストに付随して開催中のイベント(クエストを開始したユーザ本人が参加対象でないイベント)マスタID.
            /// </summary>
            public int[] active_event_master_ids;

            /// <summary>
            /// 経度.
            /// </summary>
            public double start_longitude;

            /// <summary>
            /// 緯度.
            /// </summary>
            public double start_latitude;

            /// <summary>
            /// Last action point reached, so the map can pick up from there.
            /// </summary>
            public int latest_action_point_master_id;

            public int latest_action_point_keycode;

        }

        /// <summary>
        /// ヘルパーとして冒険についていくプレイヤーの情報.
        /// </summary>
        [System.Serializable]
        public class HelperInfo {
            /// <summary>
            /// プレイヤーユニークID
            /// </summary>
            public ulong player_unique_id;

            /// <summary>
            /// プレイヤーランク.
            /// </summary>
            public int player_rank;

            /// <summary>
            /// ニックネーム.
            /// </summary>
            public string player_nickname;

            /// <summary>
            /// フォロー中かどうか.
            /// </summary>
            public bool is_following;

            /// <summary>
            /// フォロワーかどうか.
            /// </summary>
            public bool is_followed;

            /// <summary>
            /// 霊の御霊ID.
            /// </summary>
            public int yaorozu_master_id;

            /// <summary> 霊の好感度. </summary>
            public int yaorozu_level;

            /// <summary>
            /// 霊のランク.
            /// </summary>
            public int yaorozu_rank;

            /// <summary> 霊のストック数. </summary>
            public int yaorozu_stock;

            /// <summary>
            /// 武器の装備御霊ID.
            /// </summary>
            public int yaorozu_equipment_1_master_id;

            /// <summary>
            /// 防具の装備御霊ID.
            /// </summary>
            public int yaorozu_equipment_2_master_id;
        }

        /// <summary>
        /// One entry per multi-quest member with that member's status as a string.
        /// </summary>
        [System.Serializable]
        public class MultiQuestMemberStatus {
            public ulong player_id;

            public string quest_status;
        }


        /// <summary>
        /// helper_info and multi_quest_member_status may be absent when not applicable.
        /// </summary>
        public QuestStatus quest_status;
        public HelperInfo helper_info;
        public ItemInfo[] item_info;

        /// <summary>
        /// マルチ募集開始したクエストのメンバーの状態
        /// </summary>
        public MultiQuestMemberStatus[] multi_quest_member_status;
    }
}
