/*
 * Queues one telemetry record per achieved mission, holding only the mission id.
 */
using UnityEngine;

namespace Telemetry
{
    /// <summary>
    /// ミッション達成記録.
    /// </summary>
    public class MissionAchieveRecord : ChunkData
    {
        public int mission_id;         //!< 達成したミッションID

        /// <summary>
        /// Private, so records come only from Send.
        /// </summary>
        private MissionAchieveRecord(int missionId)
        {
            mission_id = missionId;
        }

        public override string ToString()
        {
            return "missionId: {0}".Formats(mission_id);
        }

        /// <summary>
        /// 送信.
        /// </summary>
        public static void Send(System.Collections.Generic.List<MissionData> achievedMissions)
        {
            // Each mission adds its own record in list order, so three missions queue three
            // records.
            foreach (var mission in achievedMissions.SelfOrEmpty())
            {
                var data = new MissionAchieveRecord(mission.Id);

                MessageBuilder.Instance.AddChunkData(data);
            }
        }
    }
}
