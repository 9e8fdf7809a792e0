/*
 * Request for quest/get-viewable from a start latitude and longitude; the response lists the
 * viewable quest ids and the id of the paused quest.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestQuestGetViewable : WebOperator.RequestMessage {
        public double start_latitude;
        public double start_longitude;

        public override string Path {
            get {
                return "quest/get-viewable";
            }
        }
    }

    [Serializable]
    public class ResponseQuestGetViewable {
        public int[] quest_id;
        public int paused_quest_id;
    }

}
