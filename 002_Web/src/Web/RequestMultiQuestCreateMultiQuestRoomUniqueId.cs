/*
 * Request for multi-quest/create-multi-quest-room-unique-id for one quest; the response returns
 * the room's unique id as a string.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMultiQuestCreateMultiQuestRoomUniqueId : WebOperator.RequestMessage {
        public int quest_id;

        public override string Path {
            get {
                return "multi-quest/create-multi-quest-room-unique-id";
            }
        }
    }
    
    [Serializable]
    public class ResponseMultiQuestCreateMultiQuestRoomUniqueId {
        public string room_unique_id;
    }

}
