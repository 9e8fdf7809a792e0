/*
 * Request message for buying a communication present item. Unlike most quest action requests here,
 * it uses master ID field names and sends no keycode.
 */
namespace Web {
    [System.Serializable]
    public class RequestQuestActionBuyCommunicationPresentItem : WebOperator.RequestMessage {
        public int quest_master_id;
        public int action_point_master_id;
        public int action_communication_master_id;

        public override string Path {
            get {
                return "quest/action/buy-communication-present-item";
            }
        }
    }
}
