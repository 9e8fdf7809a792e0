/*
 * Empty response type; the blacksmith reply has no fields read here.
 */
namespace Web {
    [System.Serializable]
    public class ResponseQuestActionBlacksmith {
    }
}
