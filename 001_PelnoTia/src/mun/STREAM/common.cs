/*
 * Defines the records that lobby, room, player, statistics and resolver messages are built from,
 * and how each is written to and read from an mrs.Buffer. Each record has a parameterless
 * constructor with empty or zero values, a constructor taking every field, and a constructor
 * taking another instance; the last two build new nested Text, Union, KeyValue, PlayerInfo and
 * AddressInfo objects rather than keeping the given ones. Pack writes the fields in a fixed order
 * and Unpack reads them back in the same order, and each pair must change together. Nested records
 * hand off to their own Pack and Unpack, and both return false as soon as a nested call or a
 * checked write fails. Lists live in fixed-size arrays (15 or 255 slots) with a separate length
 * field, and go on the wire as a 16-bit count followed by that many elements.
 */
using System;

namespace mun.STREAM
{
    /// <summary>
    /// Pairs a Text key with a Union value. It is the element type of every roomParameters array
    /// below, and it is the only type in this namespace that implements IDisposable.
    /// </summary>
    class KeyValue : IDisposable
    {
        public Text key;
        public Union value;
        /// <summary>
        /// Set once Dispose(bool) has run. Later calls then return at once instead of disposing
        /// value a second time or calling into a field that is already null.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// This is the constructor used to fill every roomParameters slot in the parameterless room
        /// constructors, so Unpack has objects to read into.
        /// </summary>
        public KeyValue()
        {
            key = new Text();
            value = new Union();
        }

        /// <summary>
        /// Builds new Text and Union objects from the given ones instead of storing the caller's
        /// references in this pair.
        /// </summary>
        public KeyValue(ref Text _key, ref Union _value)
        {
            key = new Text(ref _key);
            value = new Union(ref _value);
        }

        /// <summary>
        /// Each room copy constructor calls this once per used parameter slot, so each copy gets
        /// its own KeyValue objects.
        /// </summary>
        public KeyValue(ref KeyValue rRef)
        {
            key = new Text(ref rRef.key);
            value = new Union(ref rRef.value);
        }

        /// <summary>
        /// The key is written before the value, and Unpack reads them in that order. If the key
        /// fails the value is not attempted; bytes already written are not removed here.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!key.Pack(ref buffer))
                return false;

            if (!value.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// Reads into the existing key and value objects and does not allocate new ones. Both must
        /// therefore be non-null, which holds after any constructor but not after Dispose.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!key.Unpack(ref buffer))
                return false;

            if (!value.Unpack(ref buffer))
                return false;

            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path releases the fields: value is disposed and then dropped, while
        /// key is only dropped. With disposing false, just the flag is set. The instance cannot be
        /// packed or unpacked afterwards because both fields are null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
            {
                key   = null;
                value.Dispose();
                value = null;
            }

            m_disposed = true;
        }

        /// <summary>
        /// The null-conditional call skips empty slots. This matters for arrays built by the
        /// argument and copy constructors of the room types, where slots at or past the length
        /// field stay null. Passing a null array throws NullReferenceException when Length is read.
        /// </summary>
        public static void DisposeAll(KeyValue[] _key_val)
        {
            for (int i = 0; i < _key_val.Length; i++)
                _key_val[i]?.Dispose();
        }

    }

    /// <summary>
    /// Holds a lobby name and a one-byte lobby kind. The wire layout is the name's own encoding
    /// followed by the kind byte.
    /// </summary>
    class CreateLobbyInfo
    {
        public Text lobbyName;
        public byte lobbyKind;

        public CreateLobbyInfo()
        {
            lobbyName = new Text();
            lobbyKind = 0;
        }

        /// <summary>
        /// The lobby name is rebuilt as a new Text, and the kind byte is taken as a value.
        /// </summary>
        public CreateLobbyInfo(ref Text _lobbyName,
                               ref byte _lobbyKind)
        {
            lobbyName = new Text(ref _lobbyName);
            lobbyKind = _lobbyKind;
        }

        public CreateLobbyInfo(ref CreateLobbyInfo rRef)
        {
            lobbyName = new Text(ref rRef.lobbyName);
            lobbyKind = rRef.lobbyKind;
        }

        /// <summary>
        /// If the name fails to pack, the kind byte is not written.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!lobbyName.Pack(ref buffer))
                return false;

            if (!buffer.WriteUInt8(lobbyKind))
                return false;

            return true;
        }

        /// <summary>
        /// The kind byte is read without a check. Only the name's Unpack result can make this
        /// return false.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!lobbyName.Unpack(ref buffer))
                return false;

            lobbyKind = buffer.ReadUInt8();

            return true;
        }
    }

    /// <summary>
    /// Has the same fields and the same Pack/Unpack order as CreateLobbyInfo, so bytes packed by
    /// either type decode with the other.
    /// </summary>
    class LobbyInfo
    {
        public Text lobbyName;
        public byte lobbyKind;

        public LobbyInfo()
        {
            lobbyName = new Text();
            lobbyKind = 0;
        }

        public LobbyInfo(ref Text _lobbyName,
                         ref byte _lobbyKind)
        {
            lobbyName = new Text(ref _lobbyName);
            lobbyKind = _lobbyKind;
        }

        public LobbyInfo(ref LobbyInfo rRef)
        {
            lobbyName = new Text(ref rRef.lobbyName);
            lobbyKind = rRef.lobbyKind;
        }

        /// <summary>
        /// The name is written first and the kind second, matching the order in which Unpack reads
        /// them.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!lobbyName.Pack(ref buffer))
                return false;

            if (!buffer.WriteUInt8(lobbyKind))
                return false;

            return true;
        }

        /// <summary>
        /// Only the name's Unpack result decides the return value. The kind byte is taken as read.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!lobbyName.Unpack(ref buffer))
                return false;

            lobbyKind = buffer.ReadUInt8();

            return true;
        }
    }

    /// <summary>
    /// Extends the lobby layout with a room count and a player count, both written as Int32 after
    /// the kind byte.
    /// </summary>
    class SummaryLobbyInfo
    {
        public Text lobbyName;
        public byte lobbyKind;
        public int roomCount;
        public int playerCount;

        public SummaryLobbyInfo()
        {
            lobbyName = new Text();
            lobbyKind = 0;
            roomCount = 0;
            playerCount = 0;
        }

        /// <summary>
        /// The name is rebuilt as a new Text, and the three scalar fields are taken as values.
        /// </summary>
        public SummaryLobbyInfo(ref Text _lobbyName,
                                ref byte _lobbyKind,
                                ref int _roomCount,
                                ref int _playerCount)
        {
            lobbyName = new Text(ref _lobbyName);
            lobbyKind = _lobbyKind;
            roomCount = _roomCount;
            playerCount = _playerCount;
        }

        public SummaryLobbyInfo(ref SummaryLobbyInfo rRef)
        {
            lobbyName = new Text(ref rRef.lobbyName);
            lobbyKind = rRef.lobbyKind;
            roomCount = rRef.roomCount;
            playerCount = rRef.playerCount;
        }

        /// <summary>
        /// Wire order is name, kind, roomCount, playerCount. Unpack relies on exactly this order,
        /// so reordering the fields here without changing Unpack shifts every value read after the
        /// change.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!lobbyName.Pack(ref buffer))
                return false;

            if (!buffer.WriteUInt8(lobbyKind))
                return false;

            if (!buffer.WriteInt32(roomCount))
                return false;

            if (!buffer.WriteInt32(playerCount))
                return false;

            return true;
        }

        /// <summary>
        /// The kind and both counts are read without checks, so the result depends only on the
        /// name.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!lobbyName.Unpack(ref buffer))
                return false;

            lobbyKind = buffer.ReadUInt8();
            roomCount = buffer.ReadInt32();
            playerCount = buffer.ReadInt32();

            return true;
        }

    }

    /// <summary>
    /// Room creation settings. The name and three flag bytes come first, then up to 15 room
    /// parameters and up to 15 lobby parameters. Each list is held in a 15-slot array, and its Len
    /// field says how many leading slots are in use.
    /// </summary>
    class CreateRoomInfo
    {
        public Text name;
        public byte        maxPlayers;
        public byte        isVisible;
        public byte        isOpen;
        public KeyValue[]  roomParameters;
        /// <summary>
        /// Number of used leading slots in roomParameters, 0 to 15. The constructors throw on
        /// larger values, and Pack and Unpack return false for them.
        /// </summary>
        public ushort      roomParametersLen;
        public Text[]      lobbyParameters;
        public ushort      lobbyParametersLen;

        /// <summary>
        /// Every slot of both arrays gets a fresh object here, and both lengths start at zero. Only
        /// an instance built this way has non-null slots up to 15, so it can be handed to Unpack
        /// whatever counts the buffer holds.
        /// </summary>
        public CreateRoomInfo()
        {
            name         = new Text();
            maxPlayers   = 0;
            isVisible    = 0;
            isOpen       = 0;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < 15; i++)
                roomParameters[i] = new KeyValue();
            roomParametersLen    = 0;
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < 15; i++)
                lobbyParameters[i] = new Text();
            lobbyParametersLen   = 0;
        }

        /// <summary>
        /// Both counts are checked before any field is assigned, so a count of 16 throws
        /// ArgumentOutOfRangeException without building anything. Only the first Len entries of
        /// each source array are read. For example, with _roomParametersLen 3, slots 0 to 2 get new
        /// KeyValues built from the source and slots 3 to 14 stay null. A source array shorter than
        /// its count throws IndexOutOfRangeException.
        /// </summary>
        public CreateRoomInfo(ref Text _name,
                              ref byte        _maxPlayers,
                              ref byte        _isVisible,
                              ref byte        _isOpen,
                              ref KeyValue[]  _roomParameters,
                              ref ushort      _roomParametersLen,
                              ref Text[]      _lobbyParameters,
                              ref ushort      _lobbyParametersLen)
        {
            if (_roomParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomParametersLen");
            if (_lobbyParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _lobbyParametersLen");

            name         = new Text(ref _name);
            maxPlayers   = _maxPlayers;
            isVisible    = _isVisible;
            isOpen       = _isOpen;
            roomParametersLen    = _roomParametersLen;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < roomParametersLen; i++)
                roomParameters[i] = new KeyValue(ref _roomParameters[i]);
            lobbyParametersLen   = _lobbyParametersLen;
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < lobbyParametersLen; i++)
                lobbyParameters[i] = new Text(ref _lobbyParameters[i]);
        }

        /// <summary>
        /// Applies the same range checks and the same rule for leading slots, using the other
        /// instance's counts. Slots past those counts are left null in the new arrays, not filled
        /// with empty objects.
        /// </summary>
        public CreateRoomInfo(ref CreateRoomInfo rRef)
        {
            if (rRef.roomParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomParametersLen");
            if (rRef.lobbyParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.lobbyParametersLen");

            name         = new Text(ref rRef.name);
            maxPlayers   = rRef.maxPlayers;
            isVisible    = rRef.isVisible;
            isOpen       = rRef.isOpen;
            roomParametersLen    = rRef.roomParametersLen;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < roomParametersLen; i++)
                roomParameters[i] = new KeyValue(ref rRef.roomParameters[i]);
            lobbyParametersLen   = rRef.lobbyParametersLen;
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < lobbyParametersLen; i++)
                lobbyParameters[i] = new Text(ref rRef.lobbyParameters[i]);
        }

        /// <summary>
        /// Counts are checked first, so an out-of-range count returns false before any byte is
        /// written. Layout: the name, then maxPlayers, isVisible and isOpen as single bytes, then
        /// each list as a UInt16 count followed by that many elements. An empty list writes only
        /// its count.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (roomParametersLen > 15)
                return false;
            if (lobbyParametersLen > 15)
                return false;

            if (!name.Pack(ref buffer))
                return false;
            if (!buffer.WriteUInt8(maxPlayers))
                return false;
            if (!buffer.WriteUInt8(isVisible))
                return false;
            if (!buffer.WriteUInt8(isOpen))
                return false;
            if (!buffer.WriteUInt16(roomParametersLen))
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Pack(ref buffer))
                    return false;
            }
            if (!buffer.WriteUInt16(lobbyParametersLen))
                return false;
            for (ushort i = 0; i < lobbyParametersLen; i++)
            {
                if (!lobbyParameters[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads into the slots that already exist. Each count is tested right after it is read and
        /// before the loop indexes the array. For example, a room count of 16 returns false instead
        /// of reaching slot 15 of the 15-slot array. On a false return, fields read so far keep
        /// their new values.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!name.Unpack(ref buffer))
                return false;

            maxPlayers       = buffer.ReadUInt8();
            isVisible        = buffer.ReadUInt8();
            isOpen           = buffer.ReadUInt8();
            roomParametersLen        = buffer.ReadUInt16();

            if (roomParametersLen > 15)
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Unpack(ref buffer))
                    return false;
            }
            // The lobby count sits after the last room parameter on the wire, so it can only be
            // read once all roomParametersLen entries have been consumed.
            lobbyParametersLen       = buffer.ReadUInt16();
            if (lobbyParametersLen > 15)
                return false;
            for (ushort i = 0; i < lobbyParametersLen; i++)
            {
                if (!lobbyParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Player record with an integer id and a name. It is the element type of the players arrays in
    /// RoomInfo and SummaryRoomInfo.
    /// </summary>
    class PlayerInfo
    {
        public int id;
        public Text name;

        public PlayerInfo()
        {
            id = 0;
            name = new Text();
        }

        /// <summary>
        /// The id is taken as a value, and the name is rebuilt as a new Text.
        /// </summary>
        public PlayerInfo(ref int _id,
                          ref Text _name)
        {
            id = _id;
            name = new Text(ref _name);
        }

        public PlayerInfo(ref PlayerInfo rRef)
        {
            id = rRef.id;
            name = new Text(ref rRef.name);
        }

        /// <summary>
        /// The id is written before the name. Unlike the lobby records, the fixed-size field comes
        /// ahead of the Text, and Unpack mirrors this.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(id))
                return false;

            if (!name.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// The id is read without a check, so only the name decides the result. Each element of a
        /// packed player list is read in this id-then-name order.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            id = buffer.ReadInt32();

            if (!name.Unpack(ref buffer))
                return false;

            return true;
        }

    }

    /// <summary>
    /// A player lookup result: an online flag byte followed by a room name.
    /// </summary>
    class SearchedPlayerInfo
    {
        public byte isOnline;
        public Text roomName;

        public SearchedPlayerInfo()
        {
            isOnline = 0;
            roomName = new Text();
        }

        public SearchedPlayerInfo(ref byte _isOnline,
                                  ref Text _roomName)
        {
            isOnline = _isOnline;
            roomName = new Text(ref _roomName);
        }

        public SearchedPlayerInfo(ref SearchedPlayerInfo rRef)
        {
            isOnline = rRef.isOnline;
            roomName = new Text(ref rRef.roomName);
        }

        /// <summary>
        /// The flag byte is written before the room name, and Unpack reads them in that order.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(isOnline))
                return false;

            if (!roomName.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// The flag is read without a check, so the return value depends only on roomName.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            isOnline = buffer.ReadUInt8();

            if (!roomName.Unpack(ref buffer))
                return false;

            return true;
        }


    }

    /// <summary>
    /// Full room state: the CreateRoomInfo fields plus hostId and a player list of up to 255
    /// entries in a 255-slot array. The room and lobby parameters use 15-slot arrays as in
    /// CreateRoomInfo.
    /// </summary>
    class RoomInfo
    {
        public Text         name;
        public byte            maxPlayers;
        public byte            isVisible;
        public byte            isOpen;
        public int             hostId;
        public PlayerInfo[]    players;
        public ushort          playersLen;
        public KeyValue[]      roomParameters;
        public ushort          roomParametersLen;
        public Text[]          lobbyParameters;
        public ushort          lobbyParametersLen;

        /// <summary>
        /// Every instance preallocates 255 PlayerInfo, 15 KeyValue and 15 Text objects, even when
        /// all lengths are zero. This is what lets Unpack accept any in-range count.
        /// </summary>
        public RoomInfo()
        {
            name         = new Text();
            maxPlayers   = 0;
            isVisible    = 0;
            isOpen       = 0;
            hostId       = 0;
            players      = new PlayerInfo[255];
            for (ushort i = 0; i < 255; i++)
                players[i] = new PlayerInfo();

            playersLen    = 0;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < 15; i++)
                roomParameters[i] = new KeyValue();

            roomParametersLen    = 0;
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < 15; i++)
                lobbyParameters[i] = new Text();

            lobbyParametersLen   = 0;
        }

        /// <summary>
        /// All three counts are checked before assignment. Only the first Len entries of each
        /// source array are read. For example, _playersLen 2 fills players[0] and players[1] with
        /// new PlayerInfo objects and leaves the other 253 slots null.
        /// </summary>
        public RoomInfo(ref Text          _name,
                        ref byte          _maxPlayers,
                        ref byte          _isVisible,
                        ref byte          _isOpen,
                        ref int           _hostId,
                        ref PlayerInfo[]  _players,
                        ref ushort        _playersLen,
                        ref KeyValue[]    _roomParameters,
                        ref ushort        _roomParametersLen,
                        ref Text[]        _lobbyParameters,
                        ref ushort        _lobbyParametersLen)
        {
            if (_playersLen > 255)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playersLen");
            if (_roomParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomParametersLen");
            if (_lobbyParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _lobbyParametersLen");

            name         = new Text(ref _name);
            maxPlayers   = _maxPlayers;
            isVisible    = _isVisible;
            isOpen       = _isOpen;
            hostId       = _hostId;
            playersLen    = _playersLen;
            players      = new PlayerInfo[255];
            for (ushort i = 0; i < playersLen; i++)
                players[i] = new PlayerInfo(ref _players[i]);
            roomParametersLen    = _roomParametersLen;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < roomParametersLen; i++)
                roomParameters[i] = new KeyValue(ref _roomParameters[i]);
            lobbyParametersLen   = _lobbyParametersLen;
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < lobbyParametersLen; i++)
                lobbyParameters[i] = new Text(ref _lobbyParameters[i]);
        }

        /// <summary>
        /// Copies the counts and the used leading slots of each list from the other instance after
        /// the same range checks. Unused slots stay null.
        /// </summary>
        public RoomInfo(ref RoomInfo rRef)
        {
            if (rRef.playersLen > 255)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playersLen");
            if (rRef.roomParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomParametersLen");
            if (rRef.lobbyParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.lobbyParametersLen");

            name         = new Text(ref rRef.name);
            maxPlayers   = rRef.maxPlayers;
            isVisible    = rRef.isVisible;
            isOpen       = rRef.isOpen;
            hostId       = rRef.hostId;
            playersLen    = rRef.playersLen;
            players      = new PlayerInfo[255];
            for (ushort i = 0; i < playersLen; i++)
                players[i] = new PlayerInfo(ref rRef.players[i]);
            roomParametersLen    = rRef.roomParametersLen;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < roomParametersLen; i++)
                roomParameters[i] = new KeyValue(ref rRef.roomParameters[i]);
            lobbyParametersLen   = rRef.lobbyParametersLen;
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < lobbyParametersLen; i++)
                lobbyParameters[i] = new Text(ref rRef.lobbyParameters[i]);
        }

        /// <summary>
        /// After the name come the three flag bytes, hostId as Int32, and then the players, room
        /// parameters and lobby parameters, each as a UInt16 count followed by its elements. The
        /// player count is written in 16 bits even though it can never exceed 255.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (playersLen > 255)
                return false;
            if (roomParametersLen > 15)
                return false;
            if (lobbyParametersLen > 15)
                return false;

            if (!name.Pack(ref buffer))
                return false;

            if (!buffer.WriteUInt8(maxPlayers))
                return false;
            if (!buffer.WriteUInt8(isVisible))
                return false;
            if (!buffer.WriteUInt8(isOpen))
                return false;
            if (!buffer.WriteInt32(hostId))
                return false;
            if (!buffer.WriteUInt16(playersLen))
                return false;
            for (ushort i = 0; i < playersLen; i++)
            {
                if (!players[i].Pack(ref buffer))
                    return false;
            }
            if (!buffer.WriteUInt16(roomParametersLen))
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Pack(ref buffer))
                    return false;
            }
            if (!buffer.WriteUInt16(lobbyParametersLen))
                return false;
            for (ushort i = 0; i < lobbyParametersLen; i++)
            {
                if (!lobbyParameters[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads in the same order as Pack. Each count is range-checked before its loop. For
        /// example, a player count of 300 returns false before players is indexed, while 255 is
        /// accepted and fills every slot.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!name.Unpack(ref buffer))
                return false;

            maxPlayers       = buffer.ReadUInt8();
            isVisible        = buffer.ReadUInt8();
            isOpen           = buffer.ReadUInt8();
            hostId           = buffer.ReadInt32();
            playersLen        = buffer.ReadUInt16();

            if (playersLen > 255)
                return false;
            for (ushort i = 0; i < playersLen; i++)
            {
                if (!players[i].Unpack(ref buffer))
                    return false;
            }

            // The room parameter count follows the last player on the wire, so it is read only
            // after all playersLen players have been unpacked.
            roomParametersLen        = buffer.ReadUInt16();
            if (roomParametersLen > 15)
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Unpack(ref buffer))
                    return false;
            }

            // The lobby parameter count is the last count in the layout, and it is range-checked
            // before its loop, like the other two.
            lobbyParametersLen       = buffer.ReadUInt16();
            if (lobbyParametersLen > 15)
                return false;
            for (ushort i = 0; i < lobbyParametersLen; i++)
            {
                if (!lobbyParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Room state without lobby parameters. Its layout ends after the room parameters, so its bytes
    /// do not match RoomInfo, even though the fields before that point are laid out the same way.
    /// </summary>
    class SummaryRoomInfo
    {
        public Text         name;
        public byte            maxPlayers;
        public byte            isVisible;
        public byte            isOpen;
        public int             hostId;
        public PlayerInfo[]    players;
        public ushort          playersLen;
        public KeyValue[]      roomParameters;
        public ushort          roomParametersLen;

        /// <summary>
        /// Preallocates 255 players and 15 room parameters, so Unpack has a non-null slot for any
        /// accepted count.
        /// </summary>
        public SummaryRoomInfo()
        {
            name         = new Text();
            maxPlayers   = 0;
            isVisible    = 0;
            isOpen       = 0;
            hostId       = 0;
            players      = new PlayerInfo[255];
            for (ushort i = 0; i < 255; i++)
                players[i] = new PlayerInfo();
            playersLen    = 0;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < 15; i++)
                roomParameters[i] = new KeyValue();
            roomParametersLen    = 0;
        }

        /// <summary>
        /// Both counts are checked before any field is set. Only the first Len source entries are
        /// read into new objects, and the remaining slots stay null.
        /// </summary>
        public SummaryRoomInfo(ref Text          _name,
                               ref byte          _maxPlayers,
                               ref byte          _isVisible,
                               ref byte          _isOpen,
                               ref int           _hostId,
                               ref PlayerInfo[]  _players,
                               ref ushort        _playersLen,
                               ref KeyValue[]    _roomParameters,
                               ref ushort        _roomParametersLen)
        {
            if (_playersLen > 255)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playersLen");
            if (_roomParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomParametersLen");

            name         = new Text(ref _name);
            maxPlayers   = _maxPlayers;
            isVisible    = _isVisible;
            isOpen       = _isOpen;
            hostId       = _hostId;
            playersLen    = _playersLen;
            players      = new PlayerInfo[255];
            for (ushort i = 0; i < playersLen; i++)
                players[i] = new PlayerInfo(ref _players[i]);
            roomParametersLen    = _roomParametersLen;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < roomParametersLen; i++)
                roomParameters[i] = new KeyValue(ref _roomParameters[i]);
        }

        /// <summary>
        /// Copies from another SummaryRoomInfo after the same two range checks. Slots past the
        /// copied counts are left null.
        /// </summary>
        public SummaryRoomInfo(ref SummaryRoomInfo rRef)
        {
            if (rRef.playersLen > 255)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playersLen");
            if (rRef.roomParametersLen > 15)
                throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomParametersLen");

            name         = new Text(ref rRef.name);
            maxPlayers   = rRef.maxPlayers;
            isVisible    = rRef.isVisible;
            isOpen       = rRef.isOpen;
            hostId       = rRef.hostId;
            playersLen    = rRef.playersLen;
            players      = new PlayerInfo[255];
            for (ushort i = 0; i < playersLen; i++)
                players[i] = new PlayerInfo(ref rRef.players[i]);
            roomParametersLen    = rRef.roomParametersLen;
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < roomParametersLen; i++)
                roomParameters[i] = new KeyValue(ref rRef.roomParameters[i]);
        }

        /// <summary>
        /// Uses the same layout as RoomInfo.Pack up to and including the room parameters, then
        /// stops.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (playersLen > 255)
                return false;
            if (roomParametersLen > 15)
                return false;

            if (!name.Pack(ref buffer))
                return false;
            if (!buffer.WriteUInt8(maxPlayers))
                return false;
            if (!buffer.WriteUInt8(isVisible))
                return false;
            if (!buffer.WriteUInt8(isOpen))
                return false;
            if (!buffer.WriteInt32(hostId))
                return false;
            if (!buffer.WriteUInt16(playersLen))
                return false;
            for (ushort i = 0; i < playersLen; i++)
            {
                if (!players[i].Pack(ref buffer))
                    return false;
            }
            if (!buffer.WriteUInt16(roomParametersLen))
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Pack(ref buffer))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The counts are range-checked before indexing, as in RoomInfo. Nothing is read after the
        /// last room parameter.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!name.Unpack(ref buffer))
                return false;

            maxPlayers       = buffer.ReadUInt8();
            isVisible        = buffer.ReadUInt8();
            isOpen           = buffer.ReadUInt8();
            hostId           = buffer.ReadInt32();
            playersLen        = buffer.ReadUInt16();

            if (playersLen > 255)
                return false;
            for (ushort i = 0; i < playersLen; i++)
            {
                if (!players[i].Unpack(ref buffer))
                    return false;
            }

            roomParametersLen        = buffer.ReadUInt16();
            if (roomParametersLen > 15)
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Three Int32 counters, for lobby players, rooms and room players, written in that order.
    /// </summary>
    class StatsInfo
    {
        public int playerCountInLobby;
        public int roomCount;
        public int playerCountInRoom;

        public StatsInfo()
        {
            playerCountInLobby = 0;
            roomCount          = 0;
            playerCountInRoom  = 0;
        }

        public StatsInfo(ref int _playerCountInLobby,
                         ref int _roomCount,
                         ref int _playerCountInRoom)
        {
            playerCountInLobby = _playerCountInLobby;
            roomCount          = _roomCount;
            playerCountInRoom  = _playerCountInRoom;
        }

        public StatsInfo(ref StatsInfo rRef)
        {
            playerCountInLobby = rRef.playerCountInLobby;
            roomCount          = rRef.roomCount;
            playerCountInRoom  = rRef.playerCountInRoom;
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(playerCountInLobby))
                return false;

            if (!buffer.WriteInt32(roomCount))
                return false;

            if (!buffer.WriteInt32(playerCountInRoom))
                return false;

            return true;
        }

        /// <summary>
        /// Returns true in every case. The three reads are not checked, so a short buffer is not
        /// reported from here.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            playerCountInLobby = buffer.ReadInt32();
            roomCount          = buffer.ReadInt32();
            playerCountInRoom  = buffer.ReadInt32();

            return true;
        }

    }

    /// <summary>
    /// A network address held as Text, plus a 16-bit port written after it.
    /// </summary>
    class AddressInfo
    {
        public Text address;
        public ushort port;

        public AddressInfo()
        {
            address = new Text();
            port = 0;
        }

        public AddressInfo(ref Text _address,
                           ref ushort _port)
        {
            address = new Text(ref _address);
            port = _port;
        }

        public AddressInfo(ref AddressInfo rRef)
        {
            address = new Text(ref rRef.address);
            port    = rRef.port;
        }

        /// <summary>
        /// The address text is written first and the port as UInt16 after it. Unpack reads them in
        /// the same order.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!address.Pack(ref buffer))
                return false;

            if (!buffer.WriteUInt16(port))
                return false;

            return true;
        }

        /// <summary>
        /// Only the address's Unpack result can fail this. The port is taken as read.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!address.Unpack(ref buffer))
                return false;

            port = buffer.ReadUInt16();

            return true;
        }

    }

    /// <summary>
    /// A resolver reply pairing an Int32 result code with the proxy's AddressInfo.
    /// </summary>
    class ResolverResolveTcpAddressResponse
    {
        public int        result;
        public AddressInfo proxyAddressInfo;

        public ResolverResolveTcpAddressResponse()
        {
            result = 0;
            proxyAddressInfo = new AddressInfo();
        }

        public ResolverResolveTcpAddressResponse(ref int _result,
                                                 ref AddressInfo _proxyAddressInfo)
        {
            result = _result;
            proxyAddressInfo = new AddressInfo(ref _proxyAddressInfo);
        }

        public ResolverResolveTcpAddressResponse(ref ResolverResolveTcpAddressResponse rRef)
        {
            result = rRef.result;
            proxyAddressInfo = new AddressInfo(ref rRef.proxyAddressInfo);
        }

        /// <summary>
        /// Gives the record's type tag as a ushort by casting the PayloadType enum member. It sits
        /// outside the bytes that Pack writes.
        /// </summary>
        public ushort payloadType { get { return (ushort)(PayloadType.PayloadType_ResolverResolveTcpAddressResponse); } }

        /// <summary>
        /// The result code is written before the address, matching the order in Unpack.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!proxyAddressInfo.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// The result is read without a check, so only the nested address decides the return value.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            if (!proxyAddressInfo.Unpack(ref buffer))
                return false;

            return true;
        }

    }

    /// <summary>
    /// Has the same fields and wire layout as the TCP reply, so only payloadType tells the two
    /// apart.
    /// </summary>
    class ResolverResolveUdpAddressResponse
    {
        public int        result;
        public AddressInfo proxyAddressInfo;

        public ResolverResolveUdpAddressResponse()
        {
            result = 0;
            proxyAddressInfo = new AddressInfo();
        }

        public ResolverResolveUdpAddressResponse(ref int _result,
                                                 ref AddressInfo _proxyAddressInfo)
        {
            result = _result;
            proxyAddressInfo = new AddressInfo(ref _proxyAddressInfo);
        }

        public ResolverResolveUdpAddressResponse(ref ResolverResolveUdpAddressResponse rRef)
        {
            result = rRef.result;
            proxyAddressInfo = new AddressInfo(ref rRef.proxyAddressInfo);
        }

        /// <summary>
        /// This tag is the only member that differs from ResolverResolveTcpAddressResponse.
        /// </summary>
        public ushort payloadType { get { return (ushort)(PayloadType.PayloadType_ResolverResolveUdpAddressResponse); } }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!proxyAddressInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            if (!proxyAddressInfo.Unpack(ref buffer))
                return false;

            return true;
        }

    }

    /// <summary>
    /// A request carrying a 64-bit proxy identifier and the address to set for it.
    /// </summary>
    class ProxyResolverSetTcpAddressRequest
    {
        public ulong proxyUid;
        public AddressInfo       addressInfo;

        public ProxyResolverSetTcpAddressRequest()
        {
            proxyUid = 0;
            addressInfo = new AddressInfo();
        }

        public ProxyResolverSetTcpAddressRequest(ref ulong _proxyUid,
                                                 ref AddressInfo _addressInfo)
        {
            proxyUid = _proxyUid;
            addressInfo = new AddressInfo(ref _addressInfo);
        }

        public ProxyResolverSetTcpAddressRequest(ref ProxyResolverSetTcpAddressRequest rRef)
        {
            proxyUid = rRef.proxyUid;
            addressInfo = new AddressInfo(ref rRef.addressInfo);
        }

        /// <summary>
        /// This value is the only part of the record that separates the TCP address request from
        /// the UDP one.
        /// </summary>
        public ushort payloadType { get { return (ushort)(PayloadType.PayloadType_ProxyResolverSetTcpAddressRequest); } }

        /// <summary>
        /// proxyUid is written as UInt64 before the address, and Unpack reads in the same order.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt64(proxyUid))
                return false;
            if (!addressInfo.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// The identifier is read without a check. Only the address's Unpack can make this return
        /// false.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            proxyUid = buffer.ReadUInt64();
            if (!addressInfo.Unpack(ref buffer))
                return false;

            return true;
        }

    }

    /// <summary>
    /// Has the same fields and layout as the TCP address request, and differs only in payloadType.
    /// </summary>
    class ProxyResolverSetUdpAddressRequest
    {
        public ulong proxyUid;
        public AddressInfo       addressInfo;

        public ProxyResolverSetUdpAddressRequest()
        {
            proxyUid = 0;
            addressInfo = new AddressInfo();
        }

        public ProxyResolverSetUdpAddressRequest(ref ulong _proxyUid,
                                                 ref AddressInfo _addressInfo)
        {
            proxyUid = _proxyUid;
            addressInfo = new AddressInfo(ref _addressInfo);
        }

        public ProxyResolverSetUdpAddressRequest(ref ProxyResolverSetUdpAddressRequest rRef)
        {
            proxyUid = rRef.proxyUid;
            addressInfo = new AddressInfo(ref rRef.addressInfo);
        }

        public ushort payloadType { get { return (ushort)(PayloadType.PayloadType_ProxyResolverSetUdpAddressRequest); } }

        /// <summary>
        /// The order is proxyUid and then the address, the same as the TCP variant.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt64(proxyUid))
                return false;
            if (!addressInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            proxyUid = buffer.ReadUInt64();
            if (!addressInfo.Unpack(ref buffer))
                return false;

            return true;
        }

    }

    /// <summary>
    /// A request carrying a proxy identifier and an Int32 weight. The layout is proxyUid as UInt64
    /// followed by weight.
    /// </summary>
    class ProxyResolverSetTcpWeightRequest
    {
        public ulong proxyUid;
        public int weight;

        public ProxyResolverSetTcpWeightRequest()
        {
            proxyUid = 0;
            weight = 0;
        }

        public ProxyResolverSetTcpWeightRequest(ref ulong _proxyUid,
                                                ref int _weight)
        {
            proxyUid = _proxyUid;
            weight = _weight;
        }

        public ProxyResolverSetTcpWeightRequest(ref ProxyResolverSetTcpWeightRequest rRef)
        {
            proxyUid = rRef.proxyUid;
            weight = rRef.weight;
        }

        /// <summary>
        /// This tag is what distinguishes the record from the UDP weight request, whose fields and
        /// layout are identical.
        /// </summary>
        public ushort payloadType { get { return (ushort)(PayloadType.PayloadType_ProxyResolverSetTcpWeightRequest); } }

        /// <summary>
        /// Stops at the first failed write. The weight is not attempted if the identifier fails.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt64(proxyUid))
                return false;
            if (!buffer.WriteInt32(weight))
                return false;

            return true;
        }

        /// <summary>
        /// Returns true in every case, because neither read is checked here.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            proxyUid = buffer.ReadUInt64();
            weight = buffer.ReadInt32();

            return true;
        }

    }

    /// <summary>
    /// Has the same fields and layout as ProxyResolverSetTcpWeightRequest, and differs only in
    /// payloadType.
    /// </summary>
    class ProxyResolverSetUdpWeightRequest
    {
        public ulong proxyUid;
        public int weight;

        public ProxyResolverSetUdpWeightRequest()
        {
            proxyUid = 0;
            weight = 0;
        }

        public ProxyResolverSetUdpWeightRequest(ref ulong _proxyUid,
                                                ref int _weight)
        {
            proxyUid = _proxyUid;
            weight = _weight;
        }

        public ProxyResolverSetUdpWeightRequest(ref ProxyResolverSetUdpWeightRequest rRef)
        {
            proxyUid = rRef.proxyUid;
            weight = rRef.weight;
        }

        public ushort payloadType { get { return (ushort)(PayloadType.PayloadType_ProxyResolverSetUdpWeightRequest); } }

        /// <summary>
        /// Comparing with false behaves the same as the negation used elsewhere: a failed
        /// identifier write returns false before the weight is written.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (buffer.WriteUInt64(proxyUid) == false)
                return false;
            if (!buffer.WriteInt32(weight))
                return false;

            return true;
        }

        /// <summary>
        /// Returns true unconditionally, reading proxyUid and then weight in the order Pack writes
        /// them.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            proxyUid = buffer.ReadUInt64();
            weight = buffer.ReadInt32();

            return true;
        }
    }
}
