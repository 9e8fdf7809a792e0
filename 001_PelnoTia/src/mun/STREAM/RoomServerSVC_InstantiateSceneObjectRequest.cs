/*
 * Serializes a prefab name text followed by two Union records for position and rotation, and reads
 * them back in the same order.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Asks the host to instantiate a scene object (4017); position and rotation hold packed floats.
    /// </summary>
    class RoomServerSVC_InstantiateSceneObjectRequest
    {
        public Text prefabName;
        public Union position;
        public Union rotation;

        public RoomServerSVC_InstantiateSceneObjectRequest()
        {
            // All three members are created here so that Pack and Unpack can call into them
            // without meeting a null.
            prefabName = new Text();
            position = new Union();
            rotation = new Union();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!prefabName.Pack(ref buffer))
                return false;
            if (!position.Pack(ref buffer))
                return false;
            if (!rotation.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!prefabName.Unpack(ref buffer))
                return false;
            // A failure in position leaves prefabName already overwritten and rotation untouched.
            if (!position.Unpack(ref buffer))
                return false;
            if (!rotation.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
