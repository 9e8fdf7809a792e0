// Stand-in for the game's API server, the map extras' answers (map items, cleared points' event points, fees): see GameApi.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        /// <summary>
        /// The fee a map action charges: its base fee scaled by the quest party's fee ability (a map ability of type
        /// ChangeFee, as the client's MapAbilityController reads it), rounded up as the client rounds the inn's fee, or
        /// down as it rounds a shop's price.
        /// </summary>
        int Fee(Account account, int baseFee, bool roundDown = false)
        {
            var abilities = server_.MasterData("Ability/Ability");
            int party = (int?)account.QuestStart["yaorozu_party_id"] ?? 0;
            var fee = account.Save["yaorozu_party"].AsArray().Where(x => (int)x["party_id"] == party && (int)x["yaorozu_id"] != 0)
                .SelectMany(x => YaorozuAbilityIds((int)x["yaorozu_id"]))
                .Select(id => abilities.FirstOrDefault(a => (string)a["id_"] == id))
                .FirstOrDefault(a => a != null && (int)a["abilityType_"] == MapAbility && (int)a["effectType_"] == ChangeFee);
            var scaled = baseFee * (100 + (fee == null ? 0 : (int)fee["effectValue_"])) / 100.0;
            return (int)(roundDown ? Math.Floor(scaled) : Math.Ceiling(scaled));
        }

        public const int ConsumeMapItemQuestNotInPlay = 10210701;
        public const int ConsumeMapItemItemIsNotEnough = 10210702;

        /// <summary>A map item used in the quest: taken from the player's map items.</summary>
        JsonObject ConsumeMapItem(Account account, JsonObject request)
        {
            if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(ConsumeMapItemQuestNotInPlay); }
            var item = account.Save["map_item"].AsArray().FirstOrDefault(x => (int)x["item_id"] == (int)request["item_id"]);
            if (item == null || (int)item["item_num"] < (int)request["item_num"]) { throw Error(ConsumeMapItemItemIsNotEnough); }
            item["item_num"] = (int)item["item_num"] - (int)request["item_num"];
            return new JsonObject();
        }

        public const int ActionPointClearEventPointRewardUnexists = 10710101;
        public const int ActionPointClearEventPointRewardAlreadyReceived = 10710102;

        /// <summary>The action points (quest, point, key code) whose event points each player has received.</summary>
        readonly HashSet<string> clearedPoints_ = new HashSet<string>();

        /// <summary>The quest's event (its parentEventId_) while the shipped event's schedule holds now; none otherwise.</summary>
        IEnumerable<int> InScheduleEvents(int questId)
        {
            // A server started without the master data knows no events.
            if (!System.IO.File.Exists(System.IO.Path.Combine(server_.MasterDataFolder, "Quest", "Quest.asset.json"))) { yield break; }
            var quest = server_.MasterData("Quest/Quest").FirstOrDefault(x => (int)x["id_"] == questId);
            int eventId = quest == null ? 0 : (int)quest["parentEventId_"];
            var path = System.IO.Path.Combine(server_.MasterDataFolder, "Event", eventId + ".asset.json");
            if (eventId == 0 || !System.IO.File.Exists(path)) { yield break; }
            var master = JsonNode.Parse(System.IO.File.ReadAllText(path))["fields"];
            Func<string, DateTime> date = field => DateTime.ParseExact((string)master[field]["value_"], "yyyy/MM/dd HH:mm:ss", null);
            if (date("startDate_") <= DateTime.Now && DateTime.Now < date("endDate_")) { yield return eventId; }
        }

        /// <summary>
        /// The shipped free map action points of the quest whose schedule (dates, day of the week, 0 every day) holds now
        /// and whose condition event, if any, is in schedule.
        /// </summary>
        JsonArray FreeMapActionPoints(int questId)
        {
            var path = System.IO.Path.Combine(server_.MasterDataFolder, "FreeMapActionPoint", "FreeMapActionPoint.asset.json");
            if (!System.IO.File.Exists(path)) { return new JsonArray(); }
            Func<JsonNode, string, DateTime> date = (row, field) => DateTime.ParseExact((string)row[field]["value_"], "yyyy/MM/dd HH:mm:ss", null);
            var now = DateTime.Now;
            return new JsonArray(server_.MasterData("FreeMapActionPoint/FreeMapActionPoint")
                .Where(x => (int)x["questMasterId_"] == questId && date(x, "beginDate_") <= now && now <= date(x, "endDate_"))
                .Where(x => (int)x["dayOfWeek_"] == 0 || (int)x["dayOfWeek_"] - 1 == (int)now.DayOfWeek)
                .Where(x => (int)x["conditionEventId_"] == 0 || InScheduleEvents(questId).Contains((int)x["conditionEventId_"]))
                .Select(x => (JsonNode)new JsonObject { ["action_point_master_id"] = (int)x["actionPointMasterId_"], ["num"] = (int)x["num_"] }).ToArray());
        }

        /// <summary>A cleared action point of a quest in its event gives the point's event points (eventPointReward_).</summary>
        JsonObject ClearActionPoint(Account account, JsonObject request)
        {
            var point = server_.MasterData("ActionPoint/QuestActionPoint").FirstOrDefault(x => (int)x["id_"] == (int)request["action_point_id"]);
            int eventId = InScheduleEvents(account.QuestId).FirstOrDefault();
            int got = point == null || eventId == 0 || account.QuestId != (int)request["quest_id"] ? 0 : (int)point["eventPointReward_"];
            if (got == 0) { throw Error(ActionPointClearEventPointRewardUnexists); }
            if (!clearedPoints_.Add(account.UniqueId + "/" + account.QuestPassword + "/" + (int)request["action_point_id"] + "/" + (int)request["action_point_keycode"])) { throw Error(ActionPointClearEventPointRewardAlreadyReceived); }
            var points = account.Save["event_point"].AsArray();
            var held = points.FirstOrDefault(x => (int)x["event_id"] == eventId);
            if (held == null) { points.Add(held = new JsonObject { ["event_id"] = eventId, ["event_point"] = 0 }); }
            held["event_point"] = (int)held["event_point"] + got;
            var reward = Reward(account, 0);
            reward["event_point"] = new JsonObject { ["got_event_point"] = got, ["special_effect_coefficient"] = 0 };
            return reward;
        }

        const int MapAbility = 1;
        const int ChangeFee = 6;

        /// <summary>A character's abilities at its first rank: the first of each of its shipped ability lists.</summary>
        IEnumerable<string> YaorozuAbilityIds(int yaorozuId)
        {
            var master = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(server_.MasterDataFolder, "Yaorozu", yaorozuId + ".asset.json")))["fields"];
            return new[] { "abilityIdList1_", "abilityIdList2_", "abilityIdList3_" }.Select(list => master[list].AsArray().Select(x => (string)x).FirstOrDefault()).Where(id => id != null);
        }
    }
}
