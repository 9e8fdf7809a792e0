/*
 * Holds the stream layer's shared constants: value type tags, record slot indices, room transfer
 * kinds, RPC targets, result codes, and protocol, lobby, matching and limit choices. These enums
 * declare values only, no behaviour.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Tags fall in bands: 0 null, 112-116 vector-like, 129-141 scalars and string, 192-205 arrays,
    /// 224-225 hashes, 255 object. All fit in one byte.
    /// </summary>
    enum UNIONTYPE : int
    {
            UNIONTYPE_NULL = 0,
            UNIONTYPE_VECTOR2 = 112,
            UNIONTYPE_VECTOR3 = 113,
            UNIONTYPE_VECTOR4 = 114,
            UNIONTYPE_QUATERNION = 115,
            UNIONTYPE_NORMEREL_PLAYER = 116,
            UNIONTYPE_BOOL = 129,
            UNIONTYPE_INT8 = 130,
            UNIONTYPE_CHAR = 131,
            UNIONTYPE_INT16 = 132,
            UNIONTYPE_INT32 = 133,
            UNIONTYPE_INT64 = 134,
            UNIONTYPE_UINT8 = 135,
            UNIONTYPE_UINT16 = 136,
            UNIONTYPE_UINT32 = 137,
            UNIONTYPE_UINT64 = 138,
            UNIONTYPE_FLOAT = 139,
            UNIONTYPE_DOUBLE = 140,
            UNIONTYPE_STRING = 141,
            UNIONTYPE_ARRAY_OBJECT = 192,
            /// <summary>
            /// Each typed array tag is its scalar tag plus 64. For example, INT32 133 + 64 gives
            /// ARRAY_INT32 197.
            /// </summary>
            UNIONTYPE_ARRAY_BOOL = 193,
            UNIONTYPE_ARRAY_INT8 = 194,
            UNIONTYPE_ARRAY_CHAR = 195,
            UNIONTYPE_ARRAY_INT16 = 196,
            UNIONTYPE_ARRAY_INT32 = 197,
            UNIONTYPE_ARRAY_INT64 = 198,
            UNIONTYPE_ARRAY_UINT8 = 199,
            UNIONTYPE_ARRAY_UINT16 = 200,
            UNIONTYPE_ARRAY_UINT32 = 201,
            UNIONTYPE_ARRAY_UINT64 = 202,
            UNIONTYPE_ARRAY_FLOAT = 203,
            UNIONTYPE_ARRAY_DOUBLE = 204,
            UNIONTYPE_ARRAY_STRING = 205,
            UNIONTYPE_HASH = 224,
            UNIONTYPE_HASH_TABLE = 225,
            UNIONTYPE_OBJECT = 255,
    }
    /// <summary>
    /// The name, view id, compression flag and reserved slot take indices 0 to 3, so values begin
    /// at index 4.
    /// </summary>
    enum STREAM_INDEX : int
    {
            STREAM_INDEX_GAMEOBJECT_NAME = 0,
            STREAM_INDEX_NORMEREL_VIEW_ID = 1,
            STREAM_INDEX_IS_COMPRESSED = 2,
            STREAM_INDEX_RESERVED = 3,
            STREAM_INDEX_FIRST_VALUE = 4,
    }
    enum ROOM_TRANS_TYPE : int
    {
            ROOM_TRANS_VOICE = 216,
            ROOM_TRANS_RPC = 217,
            ROOM_TRANS_STREAM = 218,
    }
    enum TARGETS_TYPE : int
    {
            TARGETS_ALL = 0,
            TARGETS_OTHERS = 1,
            TARGETS_PLAYER = 2,
    }
    enum ROOM_RPC_TYPE : int
    {
            ROOM_RPC_FOR_TARGET = 0,
            ROOM_RPC_FOR_PLAYER = 1,
            ROOM_RPC_FOR_INSTANTIATE = 2,
            ROOM_RPC_FOR_INSTANTIATE_SCENE = 3,
    }
    /// <summary>
    /// These reuse 0 and 1 as TARGETS_TYPE does, but give 2 to the host rather than a player, so a
    /// raw 2 depends on which enum reads it.
    /// </summary>
    enum ROOM_RPC_NORMEREL_TARGETS : int
    {
            NORMEREL_TARGETS_ALL = 0,
            NORMEREL_TARGETS_OTHERS = 1,
            NORMEREL_TARGETS_HOST = 2,
    }
    enum ERRORCODE_ID : int
    {
            /// <summary>
            /// Zero is success, and failures are negative and grouped by hundreds, each group's
            /// base being its general failure.
            /// </summary>
            RESULT_SUCCESS = 0,
            RESULT_FAILURE = (-1),
            RESULT_FAILURE_CHECK = (-100),
            RESULT_FAILURE_MAX_OVER_CLIENT = (-101),
            RESULT_FAILURE_MISMATCH_VERSION = (-102),
            RESULT_FAILURE_CUSTOM_AUTH = (-103),
            RESULT_FAILURE_PLAYER = (-200),
            /// <summary>
            /// Player, lobby and room share offsets: minus 1 max over, minus 2 uncreated, minus 3
            /// created, so -302 is lobby uncreated.
            /// </summary>
            RESULT_FAILURE_PLAYER_MAX_OVER = (-201),
            RESULT_FAILURE_PLAYER_UNCREATED = (-202),
            RESULT_FAILURE_PLAYER_CREATED = (-203),
            RESULT_FAILURE_LOBBY = (-300),
            RESULT_FAILURE_LOBBY_MAX_OVER = (-301),
            RESULT_FAILURE_LOBBY_UNCREATED = (-302),
            RESULT_FAILURE_LOBBY_CREATED = (-303),
            RESULT_FAILURE_LOBBY_UNJOINED = (-304),
            RESULT_FAILURE_LOBBY_UNSUPPORTED_KIND = (-305),
            RESULT_FAILURE_ROOM = (-400),
            RESULT_FAILURE_ROOM_MAX_OVER = (-401),
            RESULT_FAILURE_ROOM_UNCREATED = (-402),
            RESULT_FAILURE_ROOM_CREATED = (-403),
            RESULT_FAILURE_ROOM_UNJOINED = (-404),
            RESULT_FAILURE_ROOM_JOIN = (-405),
            RESULT_FAILURE_ROOM_CLOSED = (-406),
    }
    enum PROTOCOL_ID : int
    {
            PROTOCOL_TCP = 0,
            PROTOCOL_UDP = 1,
    }
    enum LOBBYKIND_ID : int
    {
            LOBBYKIND_DEFAULT = 0,
            LOBBYKIND_SQL = 2,
            LOBBYKIND_RANDOM = 3,
    }
    enum MATCHING_MODE : int
    {
            MATCHINGMODE_DEFAULT = 0,
            MATCHINGMODE_UNIFORM = 1,
            MATCHINGMODE_RANDOM = 2,
    }
    enum SEARCHPLAYER_RESULT_STATUS : int
    {
            SEARCHPLAYER_IS_OFFLINE = 0,
            SEARCHPLAYER_IS_ONLINE = 1,
            SEARCHPLAYER_IS_IN_ROOM = 2,
    }
    /// <summary>
    /// C# allows duplicate enum values, so converting 255 or 15 back to a name may give any member
    /// holding it.
    /// </summary>
    enum MAX_LIMIT : int
    {
            LOBBY_LIST_MAX = 255,
            ROOM_LIST_MAX = 255,
            PLAYER_MAX = 255,
            ROOM_PARAMETERS_MAX = 15,
            LOBBY_PARAMETERS_MAX = 15,
            ROOM_RPC_BUFFER_MAX = 255,
            CUSTOM_AUTH_PARAMETERS_MAX = 15,
    }
}
