// Stand-in for the game's web servers: what the servers keep of one player (account and save data).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace WebServer
{
    public class Account
    {
        public string GuestId;
        public string DeviceId;
        public string Token;
        public string Email;
        public string Password;
        public List<string> Transactions = new List<string>();

        public ulong UniqueId;
        public string Secret;
        /// <summary>The save data in the form savedata/download answers it.</summary>
        public JsonObject Save;
        public List<ulong> Follows = new List<ulong>();
        public List<JsonObject> Messages = new List<JsonObject>();
        public string LastCheckIn;
        public int LoginDays;
        public int BirthYear, BirthMonth;

        /// <summary>The quest in play (0: none), its cache password and whether it is paused.</summary>
        public int QuestId;
        public string QuestPassword;
        public bool QuestPaused;
        public JsonObject QuestStart;

        public JsonObject PlayerInfo { get { return Save["player_info"].AsObject(); } }
        public string Nickname { get { return (string)PlayerInfo["nickname"]; } }
        public int Rank { get { return (int)PlayerInfo["rank"]; } }

        public void Add(string field, int amount)
        {
            PlayerInfo[field] = (int)PlayerInfo[field] + amount;
        }
    }
}
