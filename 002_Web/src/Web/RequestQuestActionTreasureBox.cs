/*
 * Request message naming a treasure box at a quest action point, its keycode and a map item ID,
 * for quest/action/treasure-box.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestActionTreasureBox : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int treasure_box_id;
        public int action_point_keycode;
        public int map_item_id;

        public override string Path {
            get {
                return "quest/action/treasure-box";
            }
        }
    }
}
