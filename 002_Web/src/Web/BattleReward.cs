using System;

namespace Web {
    /// <summary>
    /// バトルコマンド/リタイア報酬データ.
    /// </summary>
    [Serializable]
    public class BattleReward {
        /// <summary>
        /// 獲得したゼニー数.
        /// </summary>
        public int zenny;

        /// <summary>
        /// Items awarded with the zenny.
        /// </summary>
        public Item[] rewards;
    }
}
