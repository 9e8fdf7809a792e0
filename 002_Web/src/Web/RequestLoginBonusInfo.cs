/*
 * Request for login-bonus/info; it sends no fields, and the response returns the bonus period and
 * an entry for each day.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestLoginBonusInfo : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "login-bonus/info";
            }
        }
    }

    [Serializable]
    public class ResponseLoginBonusInfo {
        [Serializable]
        public class LoginBonusInfo {
            public int day_num;
            public string title;
            public string text;
            /// <summary>
            /// Each day can list several reward items, held as ItemInfo.
            /// </summary>
            public ItemInfo[] rewards;
        }

        public string begin_date;
        public string end_date;
        public LoginBonusInfo[] login_bonus_info;
    }

}
