/*
 * Clear response that is itself a Reward, with no added fields.
 */
namespace Web {

    [System.Serializable]
    public class ResponseQuestEventPoint : Reward {

    }
}
