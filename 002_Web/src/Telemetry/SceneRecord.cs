/*
 * Telemetry record naming the screen being shown; Send queues one record with the enum name in
 * scene.
 */
using System;
using UnityEngine;

namespace Telemetry
{
    [Serializable]
    public class SceneRecord : ChunkData
    {
        /// <summary>
        /// Values are sent by name, not number, so renaming one changes the recorded text while
        /// inserting or reordering values does not; for example, Type.MenuHome is recorded as
        /// "MenuHome".
        /// </summary>
        public enum Type
        {
            // Menu
            MenuTitle,                  //!< タイトル
            MenuHome,                   //!< ホーム
            MenuDownload,               //!< ダウンロード
            MenuPictureBook,            //!< 図鑑
            MenuEventDetail,            //!< イベント詳細
            MenuNormalQuestSelect,      //!< 通常クエスト冒険場選択
            MenuFreeQuestSelect,        //!< 自由冒険クエスト選択
            MenuGachaMenu,              //!< ガチャメニュー
            MenuGacha,                  //!< ガチャ
            MenuPartyEdit,              //!< 編成
            MenuYaorozuList,            //!< 八百万一覧
            MenuEquipmentList,          //!< 装備一覧
            MenuItemList,               //!< ガチャアイテム一覧
            MenuSpiritBallShop,         //!< 神霊珠ショップ
            MenuBoxExtendShop,          //!< 倉庫拡張ショップ
            MenuOptionMenu,             //!< オプションメニュー
            MenuOptionSetting,          //!< オプション設定
            MenuPlayerDetail,           //!< プレイヤー情報詳細
            MenuHelp,                   //!< ヘルプ
            MenuUserInheritance,        //!< 引き継ぎ
            MenuReplayPrologue,         //!< プロローグ再読み込み
            MenuSupportCenter,          //!< サポートセンター
            MenuChallengeList,          //!< 挑戦状
            MenuFriendMenu,             //!< フレンドメニュー
            MenuFollowList,             //!< フォロー一覧
            MenuFollowerList,           //!< フォロワー一覧
            MenuFindPlayer,             //!< フレンド検索
            MenuHelperEdit,             //!< ヘルパー編集
            MenuMessageList,            //!< メッセージ一覧
            MenuInfomationList,         //!< お知らせ
            // Quest
            GameQuest,                  //!< クエストバトル画面
            GameQuestResult,            //!< クエスト結果画面
        }

        public string scene;

        /// <summary>
        /// One call queues exactly one record in MessageBuilder.
        /// </summary>
        public static void Send(Type type)
        {
            // Unlike the other records, this one has a public parameterless constructor, so it can
            // also be built without Send.
            var record = new SceneRecord();
            record.scene = type.ToString();
            MessageBuilder.Instance.AddChunkData(record);
        }

        public override string ToString()
        {
            // Returns only the scene name, without the base fields.
            return scene;
        }
    }
}
