namespace Web {
    /// <summary>
    /// Request body for the multi-quest treasure box contribution total; the four ids name the box
    /// and its shared variable.
    /// </summary>
    [System.Serializable]
    public class RequestMultiQuestActionMultiTreasureBoxCurrentContributedZenny : WebOperator.RequestMessage {
        public int quest_id;
        public int action_point_id;
        public int treasure_box_id;
        public int unique_variable_id;

        /// <summary>
        /// マルチクエスト中に、宝箱に寄付されたの合計ゼニーを取得します.
        /// </summary>
        /// <param name="questId"> Quest identifier. </param>
        /// <param name="actionPointId"> Action point identifier. </param>
        /// <param name="treasureBoxId"> Treasure box identifier. </param>
        /// <param name="uniqueVariableId"> Unique variable identifier. </param>
        public RequestMultiQuestActionMultiTreasureBoxCurrentContributedZenny(
            int questId,
            int actionPointId,
            int treasureBoxId,
            int uniqueVariableId
        ) {
            // The constructor copies each argument into the snake_case field of the same meaning,
            // since those field names are the wire names.
            quest_id = questId;
            action_point_id = actionPointId;
            treasure_box_id = treasureBoxId;
            unique_variable_id = uniqueVariableId;
        }

        /// <summary>
        /// Relative API path; the full address is built elsewhere from this value.
        /// </summary>
        public override string Path {
            get {
                return "multi-quest/action/get_current_contributed_zenny";
            }
        }
    }
}
