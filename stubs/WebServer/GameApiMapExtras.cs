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
        /// ChangeFee, as the client's MapAbilityController reads it), rounded up as the client rounds it.
        /// </summary>
        int Fee(Account account, int baseFee)
        {
            var abilities = server_.MasterData("Ability/Ability");
            int party = (int?)account.QuestStart["yaorozu_party_id"] ?? 0;
            var fee = account.Save["yaorozu_party"].AsArray().Where(x => (int)x["party_id"] == party && (int)x["yaorozu_id"] != 0)
                .SelectMany(x => YaorozuAbilityIds((int)x["yaorozu_id"]))
                .Select(id => abilities.FirstOrDefault(a => (string)a["id_"] == id))
                .FirstOrDefault(a => a != null && (int)a["abilityType_"] == MapAbility && (int)a["effectType_"] == ChangeFee);
            return (int)Math.Ceiling(baseFee * (100 + (fee == null ? 0 : (int)fee["effectValue_"])) / 100.0);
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
