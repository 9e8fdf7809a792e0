/*
 * Wraps one byte that is the whole payload; Pack writes it as set and Unpack reads it back, always
 * returning true.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Opens or closes the room to joins (2027).
    /// </summary>
    class MasterRoomUpdateIsOpenRequest
    {
        public byte isOpen;

        public MasterRoomUpdateIsOpenRequest()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(isOpen))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            isOpen = buffer.ReadUInt8();

            return true;
        }
    }
}
