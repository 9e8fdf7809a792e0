/*
 * Response with the Reward and the Item in item_used.
 */
namespace Web {
    /// <summary> 採取鉱脈アクションポイントレスポンス. </summary>
    [System.Serializable]
    public class ResponseQuestActionGather {
        public Reward rewards;
        public Item item_used;
    }
}
