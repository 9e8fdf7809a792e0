/*
 * Response with the Reward and a communication_result string.
 */
namespace Web {

    [System.Serializable]
    public class ResponseQuestActionCommunication {
        public Reward rewards;
        public string communication_result;
    }

}
