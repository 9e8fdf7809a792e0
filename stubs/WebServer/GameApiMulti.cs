// Stand-in for the game's API server, the multiplayer quest's answers (room ids, kicks, shared presents, the multi treasure box): see GameApi.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    /// <summary>
    /// The multiplayer quest's answers: room ids, kicks, shared presents and the multi treasure box, whose zenny the room's
    /// players contribute together.
    /// </summary>
    public partial class GameApi
    {
        public const int TreasureBoxActionQuestNotInPlay = 10120101;
        public const int TreasureBoxActionInvalidParameter = 10120103;
        public const int QuestReceivePresentInPlayQuestNotExists = 10220301;
        public const int QuestReceivePresentPresentHasReceived = 10220305;

        /// <summary>Each multi treasure box's contributions (quest, point, box, the room's variable id), by player.</summary>
        readonly Dictionary<string, Dictionary<ulong, int>> contributions_ = new Dictionary<string, Dictionary<ulong, int>>();

        /// <summary>The shared presents each player has received.</summary>
        readonly HashSet<string> sharedPresents_ = new HashSet<string>();

        JsonObject CreateMultiQuestRoomUniqueId(Account account, JsonObject request)
        {
            return new JsonObject { ["room_unique_id"] = account.UniqueId + "-" + (int)request["quest_id"] + "-" + server_.RandomText(16) };
        }

        /// <summary>The host removes a player from the room: the player's multi quest ends.</summary>
        JsonObject KickMultiPlayer(Account account, JsonObject request)
        {
            InQuest(account, request, TreasureBoxActionQuestNotInPlay);
            var target = server_.FindAccount((ulong)request["target_player_unique_id"]);
            if (target == null || target == account) { throw Error(TreasureBoxActionInvalidParameter); }
            if (target.QuestId == account.QuestId) { target.QuestId = 0; }
            return new JsonObject();
        }

        /// <summary>A present shared in the room: each player receives it once.</summary>
        JsonObject SharePresent(Account account, JsonObject request)
        {
            InQuest(account, request, QuestReceivePresentInPlayQuestNotExists);
            var key = account.UniqueId + "/" + (int)request["action_point_id"] + "/" + (int)request["unique_variable_id"] + "/" + (int?)request["sequence_no"];
            if (!sharedPresents_.Add(key)) { throw Error(QuestReceivePresentPresentHasReceived); }
            return new JsonObject { ["rewards"] = Reward(account, 0) };
        }

        JsonObject ContributeZenny(Account account, JsonObject request)
        {
            InQuest(account, request, TreasureBoxActionQuestNotInPlay);
            var box = MultiTreasureBox(request);
            var given = Contributions(account, request);
            // Only what the box still lacks is taken.
            int used = Math.Min((int)request["zenny"], Math.Max(0, (int)box["unlockNum_"] - given.Values.Sum()));
            if (used < 0 || (int)account.PlayerInfo["zenny"] < used) { throw Error(ZennyNotEnough); }
            account.Add("zenny", -used);
            given[account.UniqueId] = given.GetValueOrDefault(account.UniqueId) + used;
            return new JsonObject { ["total_zenny"] = given.Values.Sum(), ["used_zenny"] = used };
        }

        JsonObject CurrentContributedZenny(Account account, JsonObject request)
        {
            InQuest(account, request, TreasureBoxActionQuestNotInPlay);
            MultiTreasureBox(request);
            return new JsonObject { ["total_zenny"] = Contributions(account, request).Values.Sum() };
        }

        /// <summary>
        /// The box opens when its unlock condition is met: the zenny contributed, the players gathered (member_count) or the
        /// map item held; each contributor (the opener at least) gets a share.
        /// </summary>
        JsonObject OpenMultiTreasureBox(Account account, JsonObject request)
        {
            InQuest(account, request, TreasureBoxActionQuestNotInPlay);
            var box = MultiTreasureBox(request);
            var given = Contributions(account, request);
            int need = (int)box["unlockNum_"];
            bool unlocked;
            switch ((int)box["unlockType_"])
            {
            case 0: unlocked = (int)request["member_count"] >= need; break;
            case 1: unlocked = (account.Save["map_item"] as JsonArray ?? new JsonArray()).Any(x => (int)x["item_id"] == (int)box["unlockId_"] && (int)x["item_num"] >= need); break;
            default: unlocked = given.Values.Sum() >= need; break;
            }
            var players = given.Keys.Union(new[] { account.UniqueId }).Select(server_.FindAccount);
            return new JsonObject
            {
                ["is_unlocked"] = unlocked,
                ["rewards"] = new JsonArray(unlocked ? players.Select(p => (JsonNode)new JsonObject { ["player_unique_id"] = p.UniqueId, ["reward_info"] = Reward(p, 0) }).ToArray() : new JsonNode[0]),
            };
        }

        void InQuest(Account account, JsonObject request, int rescode)
        {
            if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(rescode); }
        }

        JsonNode MultiTreasureBox(JsonObject request)
        {
            var box = server_.MasterData("MapAction/MultiTreasureBox").FirstOrDefault(x => (int)x["id_"] == (int)request["treasure_box_id"]);
            if (box == null) { throw Error(TreasureBoxActionInvalidParameter); }
            return box;
        }

        Dictionary<ulong, int> Contributions(Account account, JsonObject request)
        {
            var key = account.QuestId + "/" + (int)request["action_point_id"] + "/" + (int)request["treasure_box_id"] + "/" + (int)request["unique_variable_id"];
            if (!contributions_.ContainsKey(key)) { contributions_[key] = new Dictionary<ulong, int>(); }
            return contributions_[key];
        }
    }
}
