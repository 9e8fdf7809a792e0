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
            new JsonObject { ["id"] = 1, ["category"] = "Info", ["title"] = "Welcome", ["banner_filename"] = "NoticeBanner1", ["release_date"] = "2026-12-01 00:00:00", ["content"] = "Welcome to the game." },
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
    
        /// <summary>The shipped events (one asset each), with their dates.</summary>
        IEnumerable<(int id, DateTime start, DateTime end)> Events()
        {
            var folder = System.IO.Path.Combine(server_.MasterDataFolder, "Event");
            foreach (var file in System.IO.Directory.GetFiles(folder, "*.asset.json").OrderBy(x => x))
            {
                var fields = JsonNode.Parse(System.IO.File.ReadAllText(file))["fields"];
                yield return ((int)fields["id_"], DateTime.Parse((string)fields["startDate_"]["value_"]), DateTime.Parse((string)fields["endDate_"]["value_"]));
            }
        }

        /// <summary>The event in its dates now, and those that ended within the last week (their results still shown).</summary>
        JsonNode ViewableEvents()
        {
            var now = DateTime.Now;
            var events = Events().ToList();
            return new JsonObject
            {
                ["in_schedule_event_master_id"] = events.Where(x => x.start <= now && now <= x.end).Select(x => x.id).FirstOrDefault(),
                ["active_event_master_ids"] = new JsonArray(events.Where(x => x.end < now && now <= x.end.AddDays(7)).Select(x => (JsonNode)x.id).ToArray()),
            };
        }

        /// <summary>An event's detail: whether it is in its dates (an unknown one is not), and the shipped quests of the event.</summary>
        JsonNode EventDetail(int eventId)
        {
            var now = DateTime.Now;
            var found = Events().Where(x => x.id == eventId && x.start <= now && now <= x.end).ToList();
            var quests = server_.MasterData("Quest/Quest").Where(x => (int?)x["parentEventId_"] == eventId).Select(x => (JsonNode)(int)x["id_"]);
            return new JsonObject { ["event_id"] = eventId, ["in_schedule"] = found.Count > 0, ["quest_ids"] = new JsonArray(quests.ToArray()) };
        }
    }
}
