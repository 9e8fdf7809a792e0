/*
 * Queues a telemetry record for each tutorial milestone reached, storing the stage as its number.
 */
using UnityEngine;

namespace Telemetry
{
    public class TutorialRecord : ChunkData
    {
        /// <summary>
        /// チュートリアルステージ.
        /// </summary>
        public enum Stage
        {
            /// <summary>
            /// The stage is stored as the enum's integer, so inserting or reordering values changes
            /// what earlier numbers mean, while renaming does not; CreateUser is 0 and AllFinish is
            /// 14.
            /// </summary>
            CreateUser,                     // 作成
            MovieFinish,                    // オープニングムービー終了
            UserName,                       // プレイヤー名入力
            IntroFinish,                    // OP演出終了
            MapStart,                       // マップ開始
            BattleStart,                    // バトル開始
            QuestStart,                     // クエスト編成開始
            TreasureStart,                  // 宝箱開始
            TreasureFinish,                 // 宝箱完了
            ShopStart,                      // 万屋開始
            ShopFinish,                     // 万屋完了
            EquipFinish,                    // 装備完了
            QuestFinish,                    // クエスト完了
            GachaFinish,                    // 神珠ガチャ完了
            AllFinish,                      // 全完了
        }

        public int stage;        //!< ステージ.

        /// <summary>
        /// Private, so records come only through Send.
        /// </summary>
        private TutorialRecord(int stage)
        {
            this.stage = stage;
        }

        /// <summary>
        /// 送信.
        /// </summary>
        public static void Send(Stage stage)
        {
            var record = new TutorialRecord((int)stage);

            MessageBuilder.Instance.AddChunkData(record);
        }

        public override string ToString()
        {
            return "{0}({1})".Formats((Stage)stage, stage);
        }
    }
}
