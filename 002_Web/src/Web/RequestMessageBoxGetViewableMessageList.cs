/*
 * Request for message-box/get-viewable-message-list, returning each message with its type string,
 * text, rewards, received flag and creation time. MessageType and ReceiveDate turn the raw strings
 * into an enum and a DateTime.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMessageBoxGetViewableMessageList : WebOperator.RequestMessage {

        public override string Path {
            get {
                return "message-box/get-viewable-message-list";
            }
        }
    }

    [Serializable]
    public class ResponseMessageBoxGetViewableMessageList {
        public enum Type {
            Present,
            // ログインボーナス
            LoginBonus,
            // 挑戦記録
            Challenge,
            // イベントポイント報酬
            EventPointReward,
        }

        [Serializable]
        public class Message {
            public int id;
            public string type;
            public string title;
            public string context;
            public bool has_reward;
            public ItemInfo[] reward;
            /// <summary>
            /// An int, unlike has_reward, which is a bool.
            /// </summary>
            public int is_reward_received;
            /// <summary>
            /// ISO
            /// </summary>
            public string created_at;


            /// <summary>
            /// Uses Enum.Parse, which is case-sensitive and throws if type is null or is not one of
            /// the Type names; there is no fallback value.
            /// </summary>
            public Type MessageType {
                get {
                    return (Type)System.Enum.Parse(typeof(Type), this.type);
                }
            }
            /// <summary>
            /// Parses created_at with DateTime.TryParse; if it is null or cannot be parsed, the
            /// current local time is returned instead of failing.
            /// </summary>
            public System.DateTime ReceiveDate() {
                System.DateTime date;
                if(System.DateTime.TryParse(this.created_at, out date)) {
                    return date;
                }
                return System.DateTime.Now;
            }
        }

        public Message[] message_list;

    }

}
