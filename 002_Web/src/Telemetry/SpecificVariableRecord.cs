/*
 * Sends a progress-variable change to telemetry for only one variable, and only on its step from 0
 * to 1.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Telemetry
{
    /// <summary>
    /// 進行状況変数変更記録.
    /// </summary>
    public class SpecificVariableRecord : ChunkData
    {
        public string key;         //!< キー.
        public int before_value;         //!< 変更前.
        public int after_value;         //!< 変更後.

        private SpecificVariableRecord(string key, int before, int after)
        {
            this.key = key;
            before_value = before;
            after_value = after;
        }

        public override string ToString()
        {
            // The format has four placeholders and gets four values.
            return "type:{0}, key:{1}, {2} -> {3}".Formats(GetType().Name, key, before_value, after_value);
        }

        /// <summary>
        /// 送信.
        /// </summary>
        public static void Send(ref ValueChangeData data)
        {
            // 0 -> 1 へのイベント
            if (data.before_ == 0 && data.AfterValue() == 1)
            {
                // The regex is anchored at both ends, so it matches the id "EMOccuring" exactly.
                // For example, before 0 and after 1 for that id queues a record, while 1 to 2, or
                // any other id, queues nothing.
                if (questVariableIdRegex_.IsMatch(data.id_))
                {
                    SendImpl(ref data);
                }
            }
        }

        private static void SendImpl(ref ValueChangeData data)
        {
            var record = new SpecificVariableRecord(data.id_, data.before_, data.AfterValue());
            MessageBuilder.Instance.AddChunkData(record);
        }

        /// <summary>
        /// Built once and shared by every Send call.
        /// </summary>
        private static readonly Regex questVariableIdRegex_ = new Regex("^EMOccuring$");
    }
}
