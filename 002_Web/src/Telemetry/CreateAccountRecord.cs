/*
 * Queues a record of account creation that carries this device's identifier.
 */
using UnityEngine;

namespace Telemetry
{
    /// <summary>
    /// アカウント作成記録.
    /// </summary>
    public class CreateAccountRecord : ChunkData
    {
        public string device_id;         //!< デバイスID.

        /// <summary>
        /// Private, so Send is the only way to build one.
        /// </summary>
        private CreateAccountRecord(string device_id)
        {
            this.device_id = device_id;
        }

        public override string ToString()
        {
            return "device_id = {0}, player_id = {1}".Formats(device_id, player_unique_id);
        }

        /// <summary>
        /// 送信.
        /// </summary>
        public static void Send()
        {
            // SystemInfo.deviceUniqueIdentifier supplies the id; player_unique_id keeps whatever
            // the base holds, which is 0 by default.
            var data = new CreateAccountRecord(SystemInfo.deviceUniqueIdentifier);

            MessageBuilder.Instance.AddChunkData(data);
        }
    }
}
