/*
 * Queues one map-action telemetry record in the shared MessageBuilder; the constructor is private,
 * so Send is the only way to create one.
 */
using UnityEngine;

namespace Telemetry
{
    public class ActionRecord : ChunkData
    {
		public int quest_id;                   //!< クエストマスタID.
        public int action_point_master_id;     //!< アクションアポイントマスターID.
        public int action_id;                  //!< アクションID.
        public string action_type;            //!< アクションタイプ.
        public int additional_data;            //!< 追加情報.

        private ActionRecord(int questId, int actionPointMasterId, int actionId, MapActionType actionType, int additionalData)
        {
            quest_id = questId;
            action_point_master_id = actionPointMasterId;
            action_id = actionId;
            // The enum is stored by name, so renaming a MapActionType member changes the recorded
            // value while reordering members does not.
            action_type = actionType.ToString();
            additional_data = additionalData;
        }

        public override string ToString()
        {
            // The log text lists the fields in a different order from their declaration, with the
            // quest id last.
            return "apMasterId:{0}, actionId:{1}, actionType:{2}, add:{3}, questId:{4}"
                .Formats(
                action_point_master_id
                , action_id
                , action_type
                , additional_data
                , quest_id
                );
        }

        /// <summary>
        /// マップイベントのキーワード送信.
        /// </summary>
        public static void Send(int questId, int actionPointMasterId, int actionId, MapActionType actionType, int additionalData)
        {
            var data = new ActionRecord(questId, actionPointMasterId, actionId, actionType, additionalData);
            MessageBuilder.Instance.AddChunkData(data);
        }
    }
}
