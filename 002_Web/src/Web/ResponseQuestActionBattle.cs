/*
 * Battle action response holding only the Reward in rewards.
 */
namespace Web {
    [System.Serializable]
    public class ResponseQuestActionBattle {
        public Reward rewards;
    }
}
