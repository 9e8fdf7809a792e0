/*
 * Request for shop/register-birthday, which sends only a year and a month; the response has no
 * fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestShopRegisterBirthday : WebOperator.RequestMessage {
        public int year;
        public int month;

        public override string Path {
            get {
                return "shop/register-birthday";
            }
        }
    }
    
    [Serializable]
    public class ResponseShopRegisterBirthday {
    }

}
