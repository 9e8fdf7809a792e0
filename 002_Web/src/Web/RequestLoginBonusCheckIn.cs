/*
 * Request for login-bonus/check-in; it sends no fields, and the response returns the day number
 * and the bonus period's begin and end dates as strings.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestLoginBonusCheckIn : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "login-bonus/check-in";
            }
        }
    }

    [Serializable]
    public class ResponseLoginBonusCheckIn {
        public int login_bonus_day_num;
        public string login_bonus_begin_date;
        public string login_bonus_end_date;
    }

}
