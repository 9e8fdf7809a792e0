/*
 * Response with the Reward and an integer spirit_ball_cost.
 */
namespace Web {
    [System.Serializable]
    public class ResponseQuestActionBuyCommunicationPresentItem {
        public Reward rewards;
        public int spirit_ball_cost;
    }
}
