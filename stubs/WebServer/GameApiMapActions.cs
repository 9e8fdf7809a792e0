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
        public const int BlackSmithActionOverBlackSmithReinforceLevel = 10110503;
        public const int BlackSmithActionQuestNotInPlay = 10110507;
        public const int TreasureBoxActionOutofTreasureBoxKey = 10120106;
        public const int BuyCommunicationPresentItemInvalidParameter = 10120301;
        public const int BuyCommunicationPresentItemOutofSpiritBall = 10120303;
        public const int BuyCommunicationPresentItemQuestNotInPlay = 10120304;
        public const int CommunicationActionInvalidParameter = 10120401;
        public const int CommunicationActionInvalidCommunicationPresentItem = 10120403;
        public const int CommunicationActionQuestNotInPlay = 10120404;
        public const int CommunicationActionNotEnoughCommunicationPresentItem = 10120405;
        public const int QuestReceivePresentInvalidParameter = 10220303;
        public const int QuestAddLikabilityInPlayQuestNotExists = 10220401;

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
            case 2: // Equip
                var equipments = account.Save["equipment"].AsArray();
                for (int i = 0; i < num; i++)
                {
                    int equipmentId = equipments.Select(x => (int)x["id"]).DefaultIfEmpty(0).Max() + 1;
                    equipments.Add(new JsonObject { ["id"] = equipmentId, ["equipment_master_id"] = id, ["ability_id"] = string.Empty, ["reinforce_level"] = 0 });
                    Append(reward, "equipments", new JsonObject { ["id"] = equipmentId, ["equipment_master_id"] = id, ["how"] = how });
                }
                break;
            case 3: // Material
                AddCount(account, "material", "material_master_id", id, num, "material_num");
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
        /// <summary>A single asset's fields under the shipped master data (one row per file).</summary>
        JsonObject Asset(string path, int error)
        {
            var file = Path.Combine(server_.MasterDataFolder, path + ".asset.json");
            if (!File.Exists(file)) { throw Error(error); }
            return JsonNode.Parse(File.ReadAllText(file))["fields"].AsObject();
        }

        /// <summary>The point's row in the shipped quest action points (its type tells a pharmacy from a shop).</summary>
        JsonObject ActionPoint(int id, int error)
        {
            return server_.MasterData("ActionPoint/QuestActionPoint").FirstOrDefault(x => (int)x["id_"] == id) as JsonObject ?? throw Error(error);
        }

        JsonNode Shop(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", ShopActionInvalidQuestID);
            var point = ActionPoint((int?)request["action_point_id"] ?? 0, ShopActionInvalidParameterActionPointID);
            var pharmacy = (int)point["type_"] == 8;
            var shop = Row(pharmacy ? "MapAction/Pharmacy" : "MapAction/Shop", (int?)request["shop_id"] ?? 0, ShopActionInvalidParameterActionPointID);
            var sells = shop["shopTableIds_"].AsArray().SelectMany(t => Directory.GetFiles(Path.Combine(server_.MasterDataFolder, "ShopTable", (string)t.ToString()), "*.asset.json"))
                .Select(f => JsonNode.Parse(File.ReadAllText(f))["fields"].AsObject())
                .FirstOrDefault(x => (int)x["sellsId_"] == ((int?)request["sells_id"] ?? 0) && (int)x["itemId_"] == ((int?)request["item_id"] ?? 0));
            int num = (int?)request["item_num"] ?? 0;
            if (sells == null || num < 1) { throw Error(ShopActionInvalidParameterActionPointID); }
            if ((int)sells["buyLimitNum_"] > 0 && num > (int)sells["buyLimitNum_"]) { throw Error(ShopActionReachedBoughtLimit); }
            // The client's price: the shop's rate, then the party's fee ability, each rounded down.
            int price = Fee(account, (int)Math.Floor((int)sells["price_"] * (pharmacy ? 1.0 : (double)shop["priceChangeRate_"])), true) * num;
            if ((int)account.PlayerInfo["zenny"] < price) { throw Error(ShopActionZennyNotEnough); }
            account.Add("zenny", -price);
            var reward = Reward(account, 0);
            Grant(account, reward, (int)sells["itemType_"], (int)sells["itemId_"], num, "Shop");
            return new JsonObject { ["rewards"] = reward };
        }

        JsonNode BlackSmith(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", BlackSmithActionQuestNotInPlay);
            var smith = Row("MapAction/Blacksmith", (int?)request["black_smith_id"] ?? 0, BlackSmithActionInvalidParameter);
            var equipments = account.Save["equipment"].AsArray();
            var target = equipments.FirstOrDefault(x => (int)x["id"] == ((int?)request["target_equipment_id"] ?? 0));
            var materials = (request["material_equipments"] as JsonArray ?? new JsonArray()).Select(x => equipments.FirstOrDefault(e => (int)e["id"] == (int)x)).ToList();
            if (target == null || materials.Any(x => x == null || x == target)) { throw Error(BlackSmithActionInvalidParameter); }
            int level = (int?)target["reinforce_level"] ?? 0;
            if (level >= (int)smith["enhanceLimit_"]) { throw Error(BlackSmithActionOverBlackSmithReinforceLevel); }
            // The game's price (EquipmentData.CalcReinforcePrice): the master's base x 1.2^level at the smith's rate, rounded up.
            var master = server_.MasterData("Equipment/Equipment").FirstOrDefault(x => (int)x["id_"] == (int)target["equipment_master_id"]);
            if (master == null) { throw Error(BlackSmithActionInvalidParameter); }
            int price = (int)Math.Ceiling((int)master["reinforceBasePrice_"] * Math.Pow(1.2, level) * (double)smith["priceChangeRate_"]);
            if ((int)account.PlayerInfo["zenny"] < price) { throw Error(BlackSmithActionNotEngoughZenny); }
            account.Add("zenny", -price);
            target["reinforce_level"] = level + 1;
            foreach (var material in materials) { equipments.Remove(material); }
            return new JsonObject();
        }

        JsonNode EarthTreasure(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", EarthTreasureActionQuestNotInPlay);
            Row("MapAction/Enhance", (int?)request["earth_treasure_id"] ?? 0, EarthTreasureActionInvalidParameter);
            var owned = account.Save["yaorozu"].AsArray().FirstOrDefault(x => (int)x["id"] == ((int?)request["target_yaorozu_id"] ?? 0));
            if (owned == null) { throw Error(YaorozuEnhanceYaoyorozuNotOwned); }
            int rank = (int?)request["target_rank"] ?? 0;
            if (rank != (int)owned["material_enhance_rank"] + 1) { throw Error(YaorozuEnhanceInvalidRank); }
            var table = (string)Asset("Yaorozu/" + (int)owned["id"], YaorozuEnhanceYaoyorozuNotOwned)["enhanceTableId_"];
            var row = server_.MasterData("EnhanceTable/EnhanceTable").FirstOrDefault(x => (string)x["tableId_"] == table && (int)x["rank_"] == rank);
            if (row == null) { throw Error(YaorozuEnhanceInvalidRank); }
            if ((int)account.PlayerInfo["zenny"] < (int)row["zenny_"]) { throw Error(YaorozuEnhanceOutofZenny); }
            for (int i = 1; i <= 5; i++)
            {
                int material = (int)row["materialId" + i + "_"], need = (int)row["needCount" + i + "_"];
                if (material != 0 && AddCount(account, "material", "material_master_id", material, 0, "material_num") < need) { throw Error(YaorozuEnhanceOutofMaterial); }
            }
            for (int i = 1; i <= 5; i++)
            {
                int material = (int)row["materialId" + i + "_"];
                if (material != 0) { AddCount(account, "material", "material_master_id", material, -(int)row["needCount" + i + "_"], "material_num"); }
            }
            account.Add("zenny", -(int)row["zenny_"]);
            owned["material_enhance_rank"] = rank;
            return new JsonObject();
        }

        /// <summary>Raises the account's likability of a character and reports it as a reward.</summary>
        JsonObject Likability(Account account, int yaorozuId, int value)
        {
            AddCount(account, "yaorozu_likability", "yaorozu_master_id", yaorozuId, value, "value");
            var reward = Reward(account, 0);
            Append(reward, "likabilities", new JsonObject { ["yaorozu_master_id"] = yaorozuId, ["got_likability"] = value, ["bonus_coefficient"] = 1, ["is_new_grace"] = false, ["bonus_item"] = new JsonArray() });
            return reward;
        }

        JsonNode Communication(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", CommunicationActionQuestNotInPlay);
            var communication = Row("MapAction/Communication", (int?)request["action_communication_master_id"] ?? 0, CommunicationActionInvalidParameter);
            int present = (int?)request["communication_present_master_id"] ?? 0;
            var item = Asset("PresentItem/" + present, CommunicationActionInvalidCommunicationPresentItem);
            if (AddCount(account, "communication_present_items", "communication_present_item_master_id", present, 0, "num") < 1) { throw Error(CommunicationActionNotEnoughCommunicationPresentItem); }
            AddCount(account, "communication_present_items", "communication_present_item_master_id", present, -1, "num");
            // The table's success item always succeeds greatly; others by the table's rates (big success, success, normal).
            var table = server_.MasterData("EventPresentTable/0").FirstOrDefault(x => (int)x["id_"] == (int)communication["eventPresentTableId_"]);
            int roll = random_.Next(100);
            string result = table != null && (int)table["successItemId_"] == present ? "BigSuccess"
                : table != null && roll < (int)table["bigSuccessRate_"] ? "BigSuccess"
                : table != null && roll < (int)table["bigSuccessRate_"] + (int)table["successRate_"] ? "Success" : "Normal";
            int value = (int)item[result == "BigSuccess" ? "bigSuccessValue_" : result == "Success" ? "successValue_" : "normalValue_"];
            int yaorozu = (int)communication["yaorozuId_"];
            bool owned = account.Save["yaorozu"].AsArray().Any(x => (int)x["id"] == yaorozu);
            value = (int)Math.Ceiling(value * (double)communication["likabilityUpRate_"] * (owned ? 2 : 1));
            return new JsonObject { ["rewards"] = Likability(account, yaorozu, value), ["communication_result"] = result };
        }

        JsonNode BuyPresentItem(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_master_id", BuyCommunicationPresentItemQuestNotInPlay);
            var communication = Row("MapAction/Communication", (int?)request["action_communication_master_id"] ?? 0, BuyCommunicationPresentItemInvalidParameter);
            var table = server_.MasterData("EventPresentTable/0").FirstOrDefault(x => (int)x["id_"] == (int)communication["eventPresentTableId_"]);
            if (table == null) { throw Error(BuyCommunicationPresentItemInvalidParameter); }
            // The table's success item costs one spirit ball.
            const int cost = 1;
            SpendSpiritBalls(account, cost, false, BuyCommunicationPresentItemOutofSpiritBall);
            var reward = Reward(account, 0);
            Grant(account, reward, 11, (int)table["successItemId_"], 1, "Shop");
            return new JsonObject { ["rewards"] = reward, ["spirit_ball_cost"] = cost };
        }

        JsonNode AddLikability(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", QuestAddLikabilityInPlayQuestNotExists);
            return new JsonObject { ["rewards"] = Likability(account, (int?)request["yaorozu_master_id"] ?? 0, (int?)request["likability"] ?? 0) };
        }

        JsonNode Present(Account account, JsonObject request)
        {
            InPlay(account, request, "quest_id", QuestReceivePresentInPlayQuestNotExists);
            var reward = Draw(account, (string)request["reward_id"] ?? string.Empty, "Present");
            if (reward == null) { throw Error(QuestReceivePresentInvalidParameter); }
            return new JsonObject { ["rewards"] = reward };
        }

        JsonNode UpdateGlobalParams(Account account, JsonObject request)
        {
            // The game names no refusal for this path; a nameless parameter is kept under its empty name.
            var name = (string)request["global_parameter"] ?? string.Empty;
            var parameters = account.Save["player_parameter"].AsArray();
            var parameter = parameters.FirstOrDefault(x => (string)x["name"] == name);
            if (parameter == null) { parameters.Add(parameter = new JsonObject { ["name"] = name }); }
            parameter["value"] = (int?)request["global_parameter_value"] ?? 0;
            return new JsonObject();
        }
    }
}
