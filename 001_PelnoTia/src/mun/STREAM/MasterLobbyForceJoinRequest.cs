/*
 * Uses one LobbyInfo as the whole message body and passes its Pack and Unpack results straight
 * through.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Joins a lobby, creating it when missing (2008).
    /// </summary>
    class MasterLobbyForceJoinRequest
    {
        public LobbyInfo lobbyInfo;

        /// <summary>
        /// The LobbyInfo is created here so that Unpack can fill it in place.
        /// </summary>
        public MasterLobbyForceJoinRequest()
        {
            lobbyInfo = new LobbyInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!lobbyInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!lobbyInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
