/*
 * Numbers room function ids from 4000, apart from the resolver's 0-based ids and the master
 * proxy's 5000.
 */
namespace mun.STREAM
{
    enum ROOM_FUNCID : int
    {
            /// <summary>
            /// Through 4015, each even request is followed by its result one higher. From the
            /// disconnect query on, ids run singly with no result entries.
            /// </summary>
            ROOM_FUNCID_QUERYCONNECTROOM = 4000,
            ROOM_FUNCID_QUERYCONNECTROOMRESULT = 4001,
            ROOM_FUNCID_QUERYHEALTHCHECKROOM = 4002,
            ROOM_FUNCID_QUERYHEALTHCHECKROOMRESULT = 4003,
            ROOM_FUNCID_ROOM_LOGINPLAYER = 4004,
            ROOM_FUNCID_ROOM_LOGINPLAYERRESULT = 4005,
            ROOM_FUNCID_ROOM_JOINEDPLAYER = 4006,
            ROOM_FUNCID_ROOM_JOINEDPLAYERRESULT = 4007,
            ROOM_FUNCID_ROOM_LEFTPLAYER = 4008,
            ROOM_FUNCID_ROOM_LEFTPLAYERRESULT = 4009,
            ROOM_FUNCID_ROOM_UPDATEHOSTID = 4010,
            ROOM_FUNCID_ROOM_UPDATEHOSTIDRESULT = 4011,
            ROOM_FUNCID_ROOM_RPC = 4012,
            ROOM_FUNCID_ROOM_RPCRESULT = 4013,
            ROOM_FUNCID_ROOM_RPC_BUFFER = 4014,
            ROOM_FUNCID_ROOM_RPC_BUFFERRESULT = 4015,
            ROOM_FUNCID_QUERYDISCONNECTROOM = 4016,
            ROOM_FUNCID_SERVERSVC_INSTANTIATE = 4017,
            ROOM_FUNCID_SERVERSVC_DESTROY = 4018,
            ROOM_FUNCID_SERVERSVC_RPC = 4019,
            /// <summary>
            /// MAX is one past the last id, so ids lie in 4000 to 4019.
            /// </summary>
            ROOM_FUNCID_MAX = 4020,
    }
}
