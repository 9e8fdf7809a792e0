// Stand-in for the game's API server, the menus' equipment, material, yaorozu box and shop answers: see GameApi.cs.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    /// <summary>
    /// The menus' equipment, material, yaorozu box and shop answers, from the request, the account and the shipped
    /// master data.
    /// </summary>
    public partial class GameApi
    {
        public const int YaorozuEnhanceOutofMaterial = 10110408;
        public const int YaorozuEnhanceOutofZenny = 10110409;
        public const int BlackSmithActionInvalidParameter = 10110501;
        public const int BlackSmithActionOverEquipmentReinforceLevel = 10110504;
        public const int BlackSmithActionNotEngoughZenny = 10110505;
        public const int MaterialSellInvalidParameter = 10410401;
        public const int ChangeYaorozuEquipmentYaorozuNotExists = 10410501;
        public const int ChangeYaorozuEquipmentEquipmentNotExists = 10410503;
        public const int ZennyNotEnough = 10610201;
        public const int SellEquipmentEquippingYaorozuInBattle = 10820301;

        /// <summary>The command points a restore fills up to (no master data holds them).</summary>
        public const int FullCp = 100;

        JsonArray Equipments(Account account)
        {
            return account.Save["equipment"].AsArray();
        }

        JsonNode EquipmentMaster(int id)
        {
            return server_.MasterData("Equipment/Equipment").FirstOrDefault(x => (int)x["id_"] == id);
        }

        /// <summary>A recipe makes one piece of the equipment master of its id, for that master's base price.</summary>
        JsonNode CraftEquipment(Account account, int recipeId)
        {
            var master = EquipmentMaster(recipeId);
            if (master == null) { throw Error(BlackSmithActionInvalidParameter); }
            if ((int)account.PlayerInfo["zenny"] < (int)master["reinforceBasePrice_"]) { throw Error(BlackSmithActionNotEngoughZenny); }
            account.Add("zenny", -(int)master["reinforceBasePrice_"]);
            int id = Equipments(account).Select(x => (int)x["id"]).DefaultIfEmpty(0).Max() + 1;
            Equipments(account).Add(new JsonObject { ["id"] = id, ["equipment_master_id"] = recipeId, ["ability_id"] = (string)master["abilityId_"] ?? string.Empty, ["reinforce_level"] = 0 });
            return new JsonObject();
        }

        /// <summary>One reinforce level more, at the game's price (base x 1.2^level, rounded up), up to the maximum.</summary>
        JsonNode ReinforceEquipment(Account account, int equipmentId)
        {
            var owned = Equipments(account).FirstOrDefault(x => (int)x["id"] == equipmentId);
            if (owned == null) { throw Error(BlackSmithActionInvalidParameter); }
            int level = (int)owned["reinforce_level"];
            if (level >= (int)server_.MasterData("PlayerDataMaximum/PlayerDataMaximum")[0]["equipReinforceMaximum_"]) { throw Error(BlackSmithActionOverEquipmentReinforceLevel); }
            int price = (int)Math.Ceiling((int)EquipmentMaster((int)owned["equipment_master_id"])["reinforceBasePrice_"] * Math.Pow(1.2, level));
            if ((int)account.PlayerInfo["zenny"] < price) { throw Error(BlackSmithActionNotEngoughZenny); }
            account.Add("zenny", -price);
            owned["reinforce_level"] = level + 1;
            return new JsonObject();
        }

        /// <summary>Sold equipment leaves the box for its master's sell price; worn equipment is refused.</summary>
        JsonNode SellEquipment(Account account, JsonArray ids)
        {
            var sold = (ids ?? new JsonArray()).Select(id => Equipments(account).FirstOrDefault(x => (int)x["id"] == (int)id)).ToList();
            if (sold.Any(x => x == null)) { throw Error(ChangeYaorozuEquipmentEquipmentNotExists); }
            var worn = account.Save["yaorozu"].AsArray().SelectMany(x => new[] { (int)x["equipment_1"], (int)x["equipment_2"] });
            if (sold.Any(x => worn.Contains((int)x["id"]))) { throw Error(SellEquipmentEquippingYaorozuInBattle); }
            foreach (var equipment in sold)
            {
                account.Add("zenny", (int)EquipmentMaster((int)equipment["equipment_master_id"])["sellPrice_"]);
                Equipments(account).Remove(equipment);
            }
            return new JsonObject();
        }

        /// <summary>A material sold for its master's sell price each.</summary>
        JsonNode SellMaterial(Account account, int materialId, int count)
        {
            var owned = account.Save["material"].AsArray().FirstOrDefault(x => (int)x["material_master_id"] == materialId);
            var master = server_.MasterData("Material/Material").FirstOrDefault(x => (int)x["id_"] == materialId);
            if (owned == null || master == null || count <= 0 || (int)owned["material_num"] < count) { throw Error(MaterialSellInvalidParameter); }
            owned["material_num"] = (int)owned["material_num"] - count;
            account.Add("zenny", count * (int)master["sellPrice_"]);
            return new JsonObject();
        }

        /// <summary>Both slots of an owned yaorozu take the given owned equipment (0: empty), each piece worn by one only.</summary>
        JsonNode ChangeEquipment(Account account, JsonObject request)
        {
            var yaorozus = account.Save["yaorozu"].AsArray();
            var target = yaorozus.FirstOrDefault(x => (int)x["id"] == (int)request["target_yaorozu_id"]);
            if (target == null) { throw Error(ChangeYaorozuEquipmentYaorozuNotExists); }
            var slots = new[] { (int?)request["equipment1_id"] ?? 0, (int?)request["equipment2_id"] ?? 0 };
            if (slots.Any(id => id != 0 && !Equipments(account).Any(x => (int)x["id"] == id))) { throw Error(ChangeYaorozuEquipmentEquipmentNotExists); }
            foreach (var other in yaorozus)
            {
                if (slots.Contains((int)other["equipment_1"])) { other["equipment_1"] = 0; }
                if (slots.Contains((int)other["equipment_2"])) { other["equipment_2"] = 0; }
            }
            target["equipment_1"] = slots[0];
            target["equipment_2"] = slots[1];
            return new JsonObject();
        }

        /// <summary>
        /// The yaorozu box grows as the equipment box does: the ExtendEquipment cost row of that many slots prices it,
        /// up to the yaorozu maximum.
        /// </summary>
        JsonNode ExtendYaorozu(Account account, int extendNum)
        {
            var cost = server_.MasterData("SpiritBallCost/SpiritBallCost").FirstOrDefault(x => (int)x["type_"] == 0 && (int)x["usageOption_"] == extendNum);
            if (cost == null) { throw Error(BuyEquipmentLimitIlligalExtendNum); }
            int limit = ((int?)account.PlayerInfo["yaorozu_limit"] ?? (int)server_.MasterData("PlayerDataMaximum/PlayerDataMaximum")[0]["equipmentInitMaximum_"]) + extendNum;
            if (limit > (int)server_.MasterData("PlayerDataMaximum/PlayerDataMaximum")[0]["yaoyorozuMaximum_"]) { throw Error(BuyEquipmentLimitExtendLimitOverflow); }
            SpendSpiritBalls(account, (int)cost["value_"], false, BuyEquipmentLimitOutofSpiritBall);
            account.PlayerInfo["yaorozu_limit"] = limit;
            return new JsonObject { ["yaorozu_limit"] = limit };
        }

        /// <summary>The battle or quest command points filled up again.</summary>
        JsonNode RestoreCp(Account account, string field)
        {
            account.PlayerInfo[field] = FullCp;
            return new JsonObject { ["cp"] = FullCp };
        }

        /// <summary>
        /// An enhance to the target rank takes what the client's enhance window takes: the target rank's first material
        /// (materialId1_, needCount1_) of the yaorozu's EnhanceTable; refused when it is short.
        /// </summary>
        void ChargeEnhance(Account account, JsonNode owned, int targetRank)
        {
            var master = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(server_.MasterDataFolder, "Yaorozu", (int)owned["id"] + ".asset.json")));
            var row = server_.MasterData("EnhanceTable/EnhanceTable").FirstOrDefault(x => (string)x["tableId_"] == (string)master["fields"]["enhanceTableId_"] && (int)x["rank_"] == targetRank);
            if (row == null) { throw Error(YaorozuEnhanceInvalidRank); }
            if ((int)row["needCount1_"] <= 0) { return; }
            var have = account.Save["material"].AsArray().FirstOrDefault(x => (int)x["material_master_id"] == (int)row["materialId1_"]);
            if (have == null || (int)have["material_num"] < (int)row["needCount1_"]) { throw Error(YaorozuEnhanceOutofMaterial); }
            have["material_num"] = (int)have["material_num"] - (int)row["needCount1_"];
        }
    }
}
