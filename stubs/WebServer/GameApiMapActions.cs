// Stand-in for the game's API server: the map actions' answers (quest/action/*, likability, presents, map items,
// global parameters), from the request, the quest in play, the account and the shipped master data.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        public const int ShopActionReachedBoughtLimit = 10110103;
        public const int ShopActionZennyNotEnough = 10110104;
        public const int ShopActionInvalidQuestID = 10110105;
        public const int ShopActionInvalidParameterActionPointID = 10110102;
        public const int GatheringActionQuestNotInPlay = 10110201;
        public const int GatheringActionInvalidParameter = 10110203;
        public const int GatheringActionNotEnoughMapItem = 10110205;
        public const int EarthTreasureActionInvalidParameter = 10110401;
        public const int EarthTreasureActionQuestNotInPlay = 10110403;
        public const int YaorozuEnhanceOutofZenny = 10110409;
        public const int BlackSmithActionInvalidParameter = 10110501;
        public const int BlackSmithActionOverBlackSmithReinforceLevel = 10110503;
        public const int BlackSmithActionNotEngoughZenny = 10110505;
        public const int BlackSmithActionQuestNotInPlay = 10110507;
        public const int TreasureBoxActionQuestNotInPlay = 10120101;
        public const int TreasureBoxActionInvalidParameter = 10120103;
        public const int TreasureBoxActionOutofTreasureBoxKey = 10120106;
        public const int BuyCommunicationPresentItemInvalidParameter = 10120301;
        public const int BuyCommunicationPresentItemOutofSpiritBall = 10120303;
        public const int BuyCommunicationPresentItemQuestNotInPlay = 10120304;
        public const int CommunicationActionInvalidParameter = 10120401;
        public const int CommunicationActionQuestNotInPlay = 10120404;
        public const int CommunicationActionNotEnoughCommunicationPresentItem = 10120405;
        public const int ConsumeMapItemQuestNotInPlay = 10210701;
        public const int ConsumeMapItemItemIsNotEnough = 10210702;
        public const int QuestAddLikabilityInPlayQuestNotExists = 10220401;
        public const int ActionPointClearEventPointRewardUnexists = 10710101;
        public const int ActionPointClearEventPointRewardAlreadyReceived = 10710102;

        /// <summary>Refuses with the caller's error unless the request's quest is the one in play.</summary>
        static void InPlay(Account account, JsonObject request, string questField, int error)
        {
            if (account.QuestId == 0 || account.QuestId != ((int?)request[questField] ?? 0)) { throw Error(error); }
        }

        JsonObject Row(string table, int id, int error)
        {
            return server_.MasterData(table).FirstOrDefault(x => (int)x["id_"] == id) as JsonObject ?? throw Error(error);
        }

        /// <summary>An item the account keeps in a save list of {id field, item_num}: its count after adding (negative: taking).</summary>
        static int AddCount(Account account, string list, string idField, int id, int num, string countField = "item_num")
        {
            var items = account.Save[list].AsArray();
            var item = items.FirstOrDefault(x => (int)x[idField] == id);
            if (item == null)
            {
                item = new JsonObject { [idField] = id, [countField] = 0 };
                items.Add(item);
            }
            item[countField] = (int)item[countField] + num;
            return (int)item[countField];
        }

        /// <summary>Grants one item to the account and adds it to the reward the client reads.</summary>
        static void Grant(Account account, JsonObject reward, int type, int id, int num, string how)
        {
            switch (type)
            {
            case 5: // Zenny
                account.Add("zenny", num);
                reward["got_zenny"] = ((int?)reward["got_zenny"] ?? 0) + num;
                break;
            case 4: // MapItem
                AddCount(account, "map_item", "item_id", id, num);
                Append(reward, "quest_items", new JsonObject { ["item_id"] = id, ["item_num"] = num, ["how"] = how });
                break;
            case 3: // Material
                AddCount(account, "material", "item_id", id, num);
                Append(reward, "materials", new JsonObject { ["item_id"] = id, ["item_num"] = num, ["item_bonus"] = new JsonArray(), ["how"] = how });
                break;
            case 11: // PresentItem
                AddCount(account, "communication_present_items", "communication_present_item_master_id", id, num, "num");
                Append(reward, "present_items", new JsonObject { ["item_id"] = id, ["item_num"] = num, ["how"] = how });
                break;
            }
        }

        static void Append(JsonObject reward, string list, JsonNode item)
        {
            if (reward[list] == null) { reward[list] = new JsonArray(); }
            reward[list].AsArray().Add(item);
        }

        /// <summary>One row of the shipped reward table drawn by its weight, granted (null: no such table).</summary>
        JsonObject Draw(Account account, string rewardId, string how)
        {
            var rows = server_.MasterData("RewardTable/RewardTable").Where(x => (string)x["rewardId_"] == rewardId).ToList();
            if (rows.Count == 0) { return null; }
            int roll = random_.Next(rows.Sum(x => (int)x["weight_"]));
            var row = rows.First(x => (roll -= (int)x["weight_"]) < 0);
            var reward = Reward(account, 0);
            Grant(account, reward, (int)row["itemType_"], (int)row["itemId_"], (int)row["itemNum_"], how);
            return reward;
        }

        JsonNode TreasureBox(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", TreasureBoxActionQuestNotInPlay);
            var box = Row("MapAction/TreasureBox", (int?)request["treasure_box_id"] ?? 0, TreasureBoxActionInvalidParameter);
            int key = (int?)request["map_item_id"] ?? 0;
            if (key != 0)
            {
                if (AddCount(account, "map_item", "item_id", key, 0) < 1) { throw Error(TreasureBoxActionOutofTreasureBoxKey); }
                AddCount(account, "map_item", "item_id", key, -1);
            }
            bool unlocked = key != 0 || random_.Next(100) < (int)box["successRate_"];
            var ids = box["rewardTableIds_"].AsArray().Select(x => (string)x).ToArray();
            var reward = unlocked && ids.Length > 0 ? Draw(account, ids[random_.Next(ids.Length)], "TreasureBox") : null;
            return new JsonObject { ["is_unlocked"] = unlocked, ["rewards"] = reward ?? Reward(account, 0) };
        }

        JsonNode Gather(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", GatheringActionQuestNotInPlay);
            var gather = Row("MapAction/Gathering", (int?)request["gather_id"] ?? 0, GatheringActionInvalidParameter);
            int tool = (int?)request["map_item_id"] ?? 0;
            if (tool != 0 && AddCount(account, "map_item", "item_id", tool, 0) < 1) { throw Error(GatheringActionNotEnoughMapItem); }
            var ids = gather["rewards_"].AsArray().Select(x => (string)x).Where(x => !string.IsNullOrEmpty(x)).ToArray();
            var reward = ids.Length > 0 ? Draw(account, ids[random_.Next(ids.Length)], "Gathering") : null;
            return new JsonObject { ["rewards"] = reward ?? Reward(account, 0), ["item_used"] = new JsonObject { ["item_type"] = "MapItem", ["item_id"] = tool, ["item_num"] = 0 } };
        }
    }
}
