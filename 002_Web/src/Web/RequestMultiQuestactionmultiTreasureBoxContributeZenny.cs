/*
 * Request message naming a quest, action point, treasure box and unique variable, plus the zenny
 * amount to contribute, for the multi-quest contribute-zenny path.
 */
namespace Web {
    [System.Serializable]
    public class RequestMultiQuestactionmultiTreasureBoxContributeZenny : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int treasure_box_id;
        public int zenny;
        public int unique_variable_id;

        public override string Path {
            get {
                return "multi-quest/action/multi-treasure-box/contribute-zenny";
            }
        }
    }
}
