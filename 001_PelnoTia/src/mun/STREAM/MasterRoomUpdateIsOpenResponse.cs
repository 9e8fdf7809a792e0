/*
 * Single-byte message: isOpen is the entire wire form, written by Pack and read by Unpack, which
 * has no failure path of its own.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Tells the members whether the room is open (2028).
    /// </summary>
    class MasterRoomUpdateIsOpenResponse
    {
        public byte isOpen;

        public MasterRoomUpdateIsOpenResponse()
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
