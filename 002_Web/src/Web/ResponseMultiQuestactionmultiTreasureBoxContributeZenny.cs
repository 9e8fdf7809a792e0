/*
 * Response body carrying total_zenny and used_zenny after a contribution.
 */
namespace Web {
    [System.Serializable]
    public class ResponseMultiQuestactionmultiTreasureBoxContributeZenny {
        public int total_zenny;
        public int used_zenny;
    }
}
