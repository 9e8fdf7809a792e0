/*
 * Holds unsent messages oldest first, together with the sum of their count_ values, and drops the
 * oldest messages when the sum passes 300.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Telemetry
{
    [Serializable]
    public class MessageCache : IEnumerable<Message>
    {
        [SerializeField]
        private int count_;     //!< 現在のキャッシュ数.

        [SerializeField]
        private List<Message> value_ = new List<Message>();     //!< キャッシュバッファ.

        public void Push(Message message)
        {
            if(message == null)
            {
                return;
            }

            // For example, a total of 290 plus a message of 20 gives 310, so the oldest messages
            // are dropped until the total is 300 or less.
            count_ += message.count_;
            value_.Add(message);

            //メッセージ為にキャッシュを捨てる
            while (300 < count_)
            {
                Pop();
            }

        }

        public void Pop()
        {
            // Pop on an empty cache does nothing.
            if (0 < value_.Count)
            {
                count_ -= value_[0].count_;
                value_.RemoveAt(0);
            }
        }

        /// <summary>
        /// 要素列挙.
        /// </summary>
        public IEnumerator<Message> GetEnumerator()
        {
            return value_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
	}
}
