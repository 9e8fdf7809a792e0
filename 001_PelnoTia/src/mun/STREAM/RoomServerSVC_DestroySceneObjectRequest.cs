/*
 * Sends one signed 32-bit viewId. Pack writes it and Unpack reads it and always returns true, so
 * negative ids pass through unchanged.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Asks the host to destroy a view (4018).
    /// </summary>
    class RoomServerSVC_DestroySceneObjectRequest
    {
        public int viewId;

        public RoomServerSVC_DestroySceneObjectRequest()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(viewId))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            viewId = buffer.ReadInt32();

            return true;
        }
    }
}
