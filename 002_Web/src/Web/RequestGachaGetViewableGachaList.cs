/*
 * Request for gacha/get-viewable-gacha-list; it sends no fields, and the response lists the gachas
 * the player can see.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestGachaGetViewableGachaList : WebOperator.RequestMessage {
        public override string Path {
            get {
                return "gacha/get-viewable-gacha-list";
            }
        }
    }

    [Serializable]
    public class ResponseGachaGetViewableGachaList {
        [Serializable]
        public class Gacha {
            public int id;
            /// <summary>
            /// Each gacha has separate roll table ids and open counts for the 1-roll and 10-roll
            /// variants; RequestGachaOpen sends one of these table ids.
            /// </summary>
            public int gacha_1_roll_table_master_id;
            public int gacha_10_roll_table_master_id;
            public int gacha_1_opened_num;
            public int gacha_10_opened_num;
        }

        public Gacha[] viewable_gachas;
    }

}
