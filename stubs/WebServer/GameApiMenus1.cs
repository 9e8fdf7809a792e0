// Stand-in for the game's API server, the menus' answers (home, challenges, notices, events): see GameApi.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        /// <summary>The notices the operator has posted (information/get-viewable lists them).</summary>
        public readonly List<JsonObject> Informations = new List<JsonObject>
        {
            new JsonObject { ["id"] = 1, ["category"] = "Info", ["title"] = "Welcome", ["banner_filename"] = string.Empty, ["release_date"] = "2026-12-01 00:00:00", ["content"] = "Welcome to the game." },
        };

        /// <summary>
        /// The login bonus of a campaign from begin to end: a day of each week hands out one of the shipped lottery card,
        /// the other days zenny.
        /// </summary>
        JsonArray LoginBonusDays(DateTime begin, DateTime end)
        {
            var card = server_.MasterData("LotteryCard/LotteryCard").First();
            var days = new JsonArray();
            for (int day = 1; day <= (end - begin).Days + 1; day++)
            {
                var reward = day % 7 == 0
                    ? new JsonObject { ["item_type"] = "LotteryCard", ["item_id"] = (int)card["id_"], ["item_num"] = 1 }
                    : new JsonObject { ["item_type"] = "Zenny", ["item_id"] = 0, ["item_num"] = 100 * day };
                days.Add(new JsonObject { ["day_num"] = day, ["title"] = "Day " + day, ["text"] = string.Empty, ["rewards"] = new JsonArray(reward) });
            }
            return days;
        }

        JsonNode LoginBonusInfo(Account account)
        {
            var bonus = account.Save["login_bonus"];
            return new JsonObject { ["begin_date"] = (string)bonus["begin_date"], ["end_date"] = (string)bonus["end_date"], ["login_bonus_info"] = LoginBonusDays(DateTime.Parse((string)bonus["begin_date"]), DateTime.Parse((string)bonus["end_date"])) };
        }

        /// <summary>
        /// The shipped challenges the player sees (those without a view condition, or whose condition is cleared), with
        /// the progress the account shows: login days, player rank.
        /// </summary>
        JsonNode ViewableChallenges(Account account)
        {
            var rows = server_.MasterData("Challenge/Challenge");
            var cleared = new HashSet<int>();
            var challenges = new JsonArray();
            foreach (var row in rows)
            {
                int type = (int)row["type_"], progress = type == 4 ? account.LoginDays : type == 5 ? account.Rank : 0;
                if (progress >= (int)row["clearConditionValue_"]) { cleared.Add((int)row["id_"]); }
            }
            foreach (var row in rows.Where(x => (int)x["viewConditionId_"] == 0 || cleared.Contains((int)x["viewConditionId_"])))
            {
                int type = (int)row["type_"], progress = type == 4 ? account.LoginDays : type == 5 ? account.Rank : 0;
                challenges.Add(new JsonObject { ["id"] = (int)row["id_"], ["progress"] = progress, ["is_cleared"] = cleared.Contains((int)row["id_"]) });
            }
            return new JsonObject { ["challenges"] = challenges };
        }

        JsonNode ViewableInformations()
        {
            return new JsonObject { ["informations"] = new JsonArray(Informations.Select(x => x.DeepClone()).ToArray()) };
        }
    }
}
