/*
 * Wraps one StatsInfo record; Pack and Unpack only delegate to it, so the wire form and any
 * failure are those of StatsInfo.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Pushed server statistics (2037).
    /// </summary>
    class MasterStatsUpdateResponse
    {
        public StatsInfo statsInfo;

        public MasterStatsUpdateResponse()
        {
            statsInfo = new StatsInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!statsInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!statsInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
