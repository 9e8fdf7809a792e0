/*
 * Request message naming the quest action point and its blacksmith, the target equipment and the
 * material equipment IDs, for quest/action/black-smith.
 */
namespace Web {

    [System.Serializable]
    public class RequestQuestActionBlacksmith : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int action_point_keycode;
        public int black_smith_id;
        public int target_equipment_id;
        public int[] material_equipments;

        public override string Path {
            get {
                return "quest/action/black-smith";
            }
        }
    }
}
