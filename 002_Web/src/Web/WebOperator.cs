using UniRx;

// ゲーム管理用
using Web;
using System;
using UnityEngine.UI;

namespace Web {
    /// <summary>
    /// アシストキャラクター編成更新
    /// </summary>
    [System.Serializable]
    public class RequestAssistCharacterPartyUpdate : WebOperator.RequestMessage
    {
        /// <summary>
        /// One assist slot: its index and the master id of the character in it.
        /// </summary>
        [System.Serializable]
        public class PartyMember
        {
            /// <summary>
            /// 編成キャラの入っているindex
            /// </summary>
            public int assist_character_index;
            /// <summary>
            /// 編成キャラマスターid
            /// </summary>
            public int assist_character_master_id;
        }

        /// <summary>
        /// 編成数1固定
        /// </summary>
        public int party_id;

        /// <summary>
        /// 編成しているキャラクター
        /// </summary>
        public PartyMember[] party_member;

        /// <summary>
        /// urlパス
        /// "assist-character/party-update"
        /// </summary>
        public override string Path
        {
            get
            {
                return "assist-character/party-update";
            }
        }
    }

    /// <summary>
    /// レスポンス
    /// ・編成完了ステータスコード200
    /// </summary>
    [System.Serializable]
    public class ResponseAssistCharacterPartyUpdate
    {
    }
}

namespace Web {
    /// <summary>
    /// クエスト画面リクエスト
    /// </summary>
    [System.Serializable]
    public class RequestBattleStageGetViewable : WebOperator.RequestMessage
    {
        /// <summary>
        /// urlパス
        /// "battle-stage/get-viewable"
        /// </summary>
        public override string Path
        {
            get
            {
                return "battle-stage/get-viewable";
            }
        }
    }

    /// <summary>
    /// クエスト画面レスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseBattleStageGetViewable
    {
        /// <summary>
        /// 挑戦可能なクエスト
        /// </summary>
        public int[] battle_stage_id;

        /// <summary>
        /// 中断中のクエストが無い場合のデフォルト値は0
        /// </summary>
        public int paused_battle_stage_id;
    }
}

namespace Web
{
    /// <summary>
    /// チャレンジ掲示板画面リクエスト
    /// </summary>
    [System.Serializable]
    public class RequestChallengeGetViewableChallengeList : WebOperator.RequestMessage
    {
        /// <summary>
        /// urlパス
        /// "challenge/get-viewable-challenge-list"
        /// </summary>
        public override string Path
        {
            get
            {
                return "challenge/get-viewable-challenge-list";
            }
        }
    }

    /// <summary>
    /// チャレンジ掲示板画面レスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseChallengeGetViewableChallengeList
    {
        /// <summary>
        /// 挑戦したことのあるチャレンジ
        /// </summary>
        public Challenge[] challenges;
        
        [System.Serializable]
        public class Challenge
        {
            /// <summary>
            /// チャレンジID
            /// </summary>
            public int id;

            /// <summary>
            /// 進捗
            /// 例:3つクリア条件があるうち1つ終わっていたら `1` 全部終わっていたら `3`
            /// clear_conditionsの2つ目以降に認めることはない
            /// </summary>
            public int progress;

            /// <summary>
            /// チャレンジが完了したかどうか
            /// </summary>
            public bool is_cleared;
        }
    }
}

namespace Web {
    /// <summary>
    /// 錬金リクエスト
    /// description:合成する
    /// method:POST
    /// url:"/equipment/craft"
    /// </summary>
    [System.Serializable]
    public class RequestEquipmentCraft : WebOperator.RequestMessage
    {
        /// <summary>
        /// レシピマスターid
        /// </summary>
        public int recipe_id;

        /// <summary>
        /// urlパス
        /// "/equipment/craft"
        /// </summary>
        public override string Path
        {
            get
            {
                return "equipment/craft";
            }
        }
    }

    /// <summary>
    /// 錬金レスポンス
    /// description:合成する
    /// status:200:合成しました
    /// status:108:必要素材が不足しています
    /// </summary>
    [System.Serializable]
    public class ResponseEquipmentCraft
    {

    }
}

namespace Web {
    /// <summary>
    /// 強化リクエスト
    /// method:POST
    /// url:"/equipment/reinforce"
    /// </summary>
    [System.Serializable]
    public class RequestEquipmentReinforce : WebOperator.RequestMessage
    {
        /// <summary>
        /// 強化するギアid
        /// </summary>
        public int equipment_id;

        /// <summary>
        /// urlパス
        /// "equipment/reinforce"
        /// </summary>
        public override string Path
        {
            get
            {
                return "equipment/reinforce";
            }
        }
    }

    /// <summary>
    /// 強化のレスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseEquipmentReinforce
    {

    }
}

namespace Web {
    /// <summary>
    /// 装備売却リクエスト
    /// method:POST
    /// URL:"/equipment/sell"
    /// </summary>
    [System.Serializable]
    public class RequestEquipmentSell : WebOperator.RequestMessage
    {
        /// <summary>
        /// 売却装備ID
        /// </summary>
        public int[] equipment_ids;

        /// <summary>
        /// "equipment/sell"
        /// </summary>
        public override string Path
        {
            get
            {
                return "equipment/sell";
            }
        }
    }

    /// <summary>
    /// 装備売却レスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseEquipmentSell
    {

    }
}

namespace Web {
    [System.Serializable]
    public class RequestEventGetEventDetail : WebOperator.RequestMessage {
        public int event_id;

        public override string Path {
            get {
                return "event/get-event-detail";
            }
        }
    }

    [System.Serializable]
    public class ResponseEventGetEventDetail {
        /// <summary>
        /// リクエストした event_id
        /// </summary>
        public int event_id;

        /// <summary>
        /// 指定したイベントが開催中かどうか
        /// true:開催中(isInChedule_ = true)
        /// false:開催期間外(isInChedule_ = false)
        /// </summary>
        public bool in_schedule;

        /// <summary>
        /// event_id に紐づくクエストのID
        /// </summary>
        public int[] quest_ids;
    }
}

namespace Web
{
    [System.Serializable]
    public class RequestEventGetViewable : WebOperator.RequestMessage
    {
        /// <summary>
        /// 画面の中心座標latitude
        /// </summary>
        public double latitude;

        /// <summary>
        /// Paired with latitude as the screen centre coordinate.
        /// </summary>
        public double longitude;

        public override string Path
        {
            get
            {
                return "event/get-viewable";
            }
        }
    }
    [System.Serializable]
    public class ResponseEventGetViewable
    {
        /// <summary>
        /// 開催中のイベントマスターID
        /// 開催中のイベントがなかった場合0
        /// </summary>
        public int in_schedule_event_master_id;

        /// <summary>
        /// 挑戦可能なイベントを含むイベント一覧
        /// </summary>
        public int[] active_event_master_ids;
    }
}
namespace Web
{
    /// <summary>
    /// ガチャ
    /// </summary>
    [System.Serializable]
    public class RequestEventMalletGachaOpen : WebOperator.RequestMessage
    {
        /// <summary>
        /// イベントID
        /// </summary>
        public ulong event_id;

        /// <summary>
        /// 回数 
        /// 1 : 1連ガチャ
        /// 11 : 11連ガチャ
        /// </summary>
        public ulong open_num;
        
        public override string Path
        {
            get
            {
                return "event/mallet-gacha/open";
            }
        }
    }

    /// <summary>
    /// ガチャ開封ステータスコード200レスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseEventMalletGachaOpen
    {
        /// <summary>
        /// 次回開封可能フラグ
        /// いくつかの開封済みのガチャボックスは、ランダム抽選する設定とし
        /// リロールしないと確定報酬がもらえない実装とする
        /// スナイプフォックスのFullBonus機能と同様
        /// true:完了しているボックスが存在するため、次回開封不可
        /// false:未完了のボックスが存在するため、次回開封可能
        /// </summary>
        public bool next_time_openable;

        /// <summary>
        /// 次回開封時のコスト種別
        /// 見つからない場合はnull
        /// 例:item_pt
        /// 例:free
        /// </summary>
        public string next_time_consume_type;

        /// <summary>
        /// 次回開封時のコラボガチャコイン必要枚数
        /// </summary>
        public int next_time_consume_num;

        /// <summary>
        /// 報酬
        /// </summary>
        public Reward rewards;
    }
}

namespace Web
{
    /// <summary>
    /// フィエンドフォローリクエスト
    /// description:フィエンドをフォローする
    /// method:POST
    /// url:/friend/follow
    /// </summary>
    [System.Serializable]
    public class RequestFiendFollow : WebOperator.RequestMessage
    {
        /// <summary>
        /// フォローする対象のプレイヤーのユニークＩＤ
        /// </summary>
        public ulong target_unique_id;

        public override string Path
        {
            get
            {
                return "friend/follow";
            }
        }
    }
    /// <summary>
    /// フィエンドフォローレスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseFiendFollow
    {
    }
}

namespace Web {
    /// <summary>
    /// フレンドフォローリスト画面リクエスト
    /// </summary>
    [System.Serializable]
    public class RequestFriendGetFollowList : WebOperator.RequestMessage {
        /// <summary>
        /// 1ページあたりの表示数
        /// </summary>
        public int user_per_page;

        /// <summary>
        /// ゼロオリジンのページ番号
        /// 1ページ目は0, 2ページ目は1
        /// </summary>
        public int page_index;

        public override string Path {
            get {
                return "friend/get-follow-list";
            }
        }
    }

    /// <summary>
    /// フレンドフォローリスト画面レスポンス
    /// 最後のレスポンスはp.N == nullかp.id == nowの場合がある
    /// nowとはgame_serverにいる時間cur_time
    /// </summary>
    [System.Serializable]
    public class ResponseFriendGetFollowList {
        /// <summary>
        /// The last page can contain entries with missing or placeholder fields, as the response
        /// summary above describes.
        /// </summary>
        public Friend[] friends;
    }
}

namespace Web {
    /// <summary>
    /// フレンドフォロワーリスト画面リクエスト
    /// </summary>
    [System.Serializable]
    public class RequestFriendGetFollowerList : WebOperator.RequestMessage {
        /// <summary>
        /// 1ページあたりの表示数
        /// </summary>
        public int user_per_page;

        /// <summary>
        /// ゼロオリジンのページ番号
        /// 1ページ目は0, 2ページ目は1
        /// </summary>
        public int page_index;

        public override string Path {
            get {
                return "friend/get-follower-list";
            }
        }
    }

    /// <summary>
    /// フレンドフォロワーリスト画面レスポンス
    /// </summary>
    [System.Serializable]
    public class ResponseFriendGetFollowerList {
        public Friend[] friends;
    }
}

namespace Web {
    /// <summary>
    /// フレンド通信リクエスト
    /// 画面遷移なしのレスポンス
    /// </summary>
    [System.Serializable]
    public class RequestFriendGetFriendCount : WebOperator.RequestMessage {
        public override string Path {
            get {
                return "friend/get-friend-count";
            }
        }
    }
}
