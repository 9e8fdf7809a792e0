/*
 * Shop action response holding only the Reward in rewards.
 */
namespace Web {
    [System.Serializable]
    public class ResponseQuestActionShop {
        public Reward rewards;
    }
}
