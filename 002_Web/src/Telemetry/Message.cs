/*
 * The DynamoDB item for one telemetry message: a string partition key, a date-time and the message
 * body, each mapped to the attribute name given in its attribute. count_ is the size that
 * MessageCache adds up; because it is NonSerialized, Unity serialization leaves it out.
 */
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;

namespace Telemetry
{
    /// <summary>
    /// DynamoDB用データ型.
    /// </summary>
    [System.Serializable]
    [DynamoDBTable("starling-telemetry")]
    public class Message
    {
        /// <summary>
        /// The private fields carry [SerializeField] so Unity serialization can store a Message
        /// inside a MessageCache.
        /// </summary>
        [SerializeField]
        private string partitionKey_;

        [SerializeField]
        private string dateTime_;

        [SerializeField]
        private string body_;

        /// <summary>
        /// Long型だとDynamoDB側で読めないので文字列に.
        /// </summary>
        [DynamoDBHashKey("partitionkey")]
        public string PartitionKey
        {
            get { return partitionKey_; }
            internal set { partitionKey_ = value; }
        }
        
        [DynamoDBProperty("datetime")]
        public string DateTime
        {
            get { return dateTime_; }
            internal set { dateTime_ = value; }
        }

        [DynamoDBProperty("message")]
        public string Body
        {
            get { return body_; }
            internal set { body_ = value; }
        }

        /// <summary>
        /// チャンク数(文字数).
        /// </summary>
        [System.NonSerialized]
        public int count_ = 0;
	}
}
