/*
 * Request message for quest/action/communication that names the quest action point, its keycode,
 * and the communication and present master IDs.
 */
namespace Web {
    [System.Serializable]
    public class RequestQuestActionCommunication : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int action_communication_master_id;
        public int action_point_keycode;
        public int communication_present_master_id;

        public override string Path {
            get {
                return "quest/action/communication";
            }
        }
    }
}
