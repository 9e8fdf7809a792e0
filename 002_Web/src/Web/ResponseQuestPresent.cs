using UniRx;
using Time = System.TimeSpan;

namespace Web {
    /// <summary>
    /// 祠・モンスターハウスレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestPresent {
        /// <summary>
        /// 報酬情報.
        /// </summary>
        public Reward rewards;
    }
}
