/*
 * Request message for an action point, sent to quest/action/clear rather than to an event-point
 * path.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestEventPoint : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int action_point_keycode;

        public override string Path {
            get {
                return "quest/action/clear";
            }
        }
    }
}
