/*
 * Holds one player's unique ID, rank, nickname and follow flags as a serializable record.
 */
using System;

namespace Web
{
    [Serializable]
    public class Player
    {
        public UInt64 player_unique_id;
        public int player_rank;
        public string player_nickname;
        public bool is_following;
        public bool is_followed;
    }
}
