/*
 * Request and response for gacha/open. The request names a gacha, the roll table and the material
 * to consume. The response reports what was consumed, whether and with which table the gacha can
 * open next, the open count and the rewards.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestGachaOpen : WebOperator.RequestMessage {
        public int gacha_id;
        public int gacha_roll_table_master_id;
        /// <summary>
        /// Sent as a string, whereas the response's consumed materials are mapped onto
        /// ConsumeItemType.
        /// </summary>
        public string consumed_material_type;

        public override string Path {
            get {
                return "gacha/open";
            }
        }
    }
    
    [Serializable]
    public class ResponseGachaOpen {
        public enum ConsumeItemType {
            None,
            LotteryCard,
            FreeSpiritBall,
            ValueSpiritBall,
            Zenny,
        }

        [Serializable]
        public class ConsumeMaterial {
            public string consume_type;
            public int consume_num;

            /// <summary>
            /// Null until ConsumedItemType is first read; the result is then cached.
            /// </summary>
            private ConsumeItemType? cachedItemType_;
            public ConsumeItemType ConsumedItemType {
                get {
                    if (!cachedItemType_.HasValue) {
                        // The result is cached on the first read, so a later change to
                        // consume_type is not picked up; None is passed to EnumEx.ParseOrSeed as
                        // its fallback value.
                        cachedItemType_ = EnumEx.ParseOrSeed(consume_type, ConsumeItemType.None);
                    }
                    return cachedItemType_.Value;
                }
            }
        }

        public ConsumeMaterial[] consumed_materials;
        public bool next_time_openable;
        public int next_time_gacha_roll_table_master_id;
        public int opened_num;

        /// <summary>
        /// Reward is the namespace-level type.
        /// </summary>
        public Reward rewards;
    }

}
