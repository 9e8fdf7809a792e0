/*
 * Response body with a single total_zenny integer.
 */
namespace Web {
    [System.Serializable]
    public class ResponseMultiQuestActionMultiTreasureBoxCurrentContributedZenny {
        public int total_zenny;
    }
}
