/*
 * Same layout as the visibility request: one byte, isVisible, copied to and from the buffer with
 * no range check, so any value 0 to 255 passes through.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Tells the members the new visibility (2026).
    /// </summary>
    class MasterRoomUpdateIsVisibleResponse
    {
        public byte isVisible;

        public MasterRoomUpdateIsVisibleResponse()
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
