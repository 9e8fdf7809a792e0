/*
 * Request for yaorozu/party-update: it sends one party id and its members, each a slot number with
 * a Yaorozu id; the response has no fields.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestYaorozuPartyUpdate : WebOperator.RequestMessage {
        [Serializable]
        public class PartyMember {
            public int yaorozu_num;
            public int yaorozu_id;
        }

        public int party_id;
        public PartyMember[] party_member;

        public override string Path {
            get {
                return "yaorozu/party-update";
            }
        }
    }
    
    [Serializable]
    public class ResponseYaorozuPartyUpdate {
    }

}
