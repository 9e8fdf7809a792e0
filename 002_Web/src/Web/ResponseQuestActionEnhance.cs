/*
 * Response that is itself a Reward and adds no fields.
 */
namespace Web {

    [System.Serializable]
    public class ResponseQuestActionEnhance : Reward {
    }

}
