/*
 * Request message for a shop action point that names the shop, the sells entry, and the item ID
 * and count, together with the point's keycode.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestActionShop : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int shop_id;
        public int sells_id;
        public int item_id;
        public int item_num;
        public int action_point_keycode;

        public override string Path {
            get {
                return "quest/action/shop";
            }
        }
    }
}
