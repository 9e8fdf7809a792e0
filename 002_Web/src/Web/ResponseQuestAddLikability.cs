/*
 * Likability response holding only the Reward in rewards.
 */
namespace Web {
    [System.Serializable]
    public class ResponseQuestAddLikability {
        public Reward rewards;
    }
}
