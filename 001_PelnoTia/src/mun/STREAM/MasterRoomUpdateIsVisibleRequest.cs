/*
 * Holds one visibility byte that is the entire payload; Pack fails only if the buffer write fails,
 * and Unpack always reports success.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Shows or hides the room in lobby lists (2025).
    /// </summary>
    class MasterRoomUpdateIsVisibleRequest
    {
        public byte isVisible;

        public MasterRoomUpdateIsVisibleRequest()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(isVisible))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            isVisible = buffer.ReadUInt8();

            return true;
        }
    }
}
