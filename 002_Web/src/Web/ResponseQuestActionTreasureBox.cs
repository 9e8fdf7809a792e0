/*
 * Response with an is_unlocked flag and the Reward.
 */
namespace Web {
    [System.Serializable]
    public class ResponseQuestActionTreasureBox {
        public bool is_unlocked;
        public Reward rewards;
    }
}
