using System;

namespace Web {
    /// <summary>
    /// Request for message-box/receive-message-reward with one message id; the response lists
    /// rewards by message id, so it can hold more than one entry.
    /// </summary>
    [Serializable]
    public class RequestMessageBoxReceiveMessageReward : WebOperator.RequestMessage {
        public int message_id;

        public override string Path {
            get {
                return "message-box/receive-message-reward";
            }
        }
    }

    [Serializable]
    public class ResponseMessageBoxReceiveMessageReward {
        [Serializable]
        public class RewardDetail {
            public int message_id;
            public Reward reward;
        }
        public RewardDetail[] rewards_detail;
    }
}
