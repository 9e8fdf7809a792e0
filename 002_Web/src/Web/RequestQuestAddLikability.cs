/*
 * Request message adding a likability amount to one yaorozu master, tied to the quest action point
 * and its keycode.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestAddLikability : WebOperator.RequestMessage {
        public int yaorozu_master_id;
        public int likability;
        public int quest_id;
        public int action_point_id;
        public int action_point_keycode;

        public override string Path {
            get {
                return "quest/add-likability";
            }
        }
    }
}
