// Stand-in for the game's API server: answers the game's POST <path> requests (JSON in, JSON out) from the
// accounts it keeps; errors are HTTP 400 with {"status":"NG","rescode":"E_<code>","exception":""}.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        // Rescodes of the game (Web.Rescode.Code) that this server answers.
        public const int UserDataNotExists = 10010102;
        public const int QuestStartInPlayQuestExists = 10210108;
        public const int QuestPauseInvalidParameterQuestID = 10210301;
        public const int QuestResumeNoQuestToResume = 10210401;
        public const int QuestCancelResumeNoResumeableQuestExists = 10210501;
        public const int QuestSuccessQuestStatusNotFound = 10220105;
        public const int QuestFailedQuestStatusNotFound = 10220205;
        public const int AfterQuestBattleActionInvalidQuestID = 10120203;
        public const int AfterQuestBattleActionEnemygroupParameterCheckFailed = 10120205;
        public const int InnActionInvalidParameter = 10110301;
        public const int InnActionQuestNotInPlay = 10110302;
        public const int InnActionZennyNotEnough = 10110304;
        public const int MessageBoxReceiveRewardInvalidParameter = 10410201;
        public const int GachaConsumeMaterialNotEnough = 10510103;
        public const int FollowPlayerTryToFollowInvalidUser = 10620202;
        public const int SearchFriendUserNotFound = 10620301;
        public const int HandOverIlligalProductIDDetectedID = 11010101;
        public const int EnsurePurchasableBirthDayNotExist = 11010102;
        public const int YaorozuEnhanceInvalidRank = 10110406;
        public const int YaorozuEnhanceYaoyorozuNotOwned = 10110407;
        public const int RegisterBirthdayInvalidParameter = 11010104;
        public const int BuyEquipmentLimitIlligalExtendNum = 10520201;
        public const int BuyEquipmentLimitOutofSpiritBall = 10520202;
        public const int BuyEquipmentLimitExtendLimitOverflow = 10520203;


        readonly StandInServer server_;
        readonly Random random_ = new Random();

        public GameApi(StandInServer server)
        {
            server_ = server;
        }

        public static ServerError Error(int rescode)
        {
            return new ServerError(400, new JsonObject { ["status"] = "NG", ["rescode"] = "E_" + rescode, ["exception"] = string.Empty });
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public JsonNode Answer(string path, string guestId, string body, string appVersion = null)
        {
            var account = server_.FindAccount(guestId);
            if (account == null) { throw Error(UserDataNotExists); }
            var request = (string.IsNullOrEmpty(body) ? null : JsonNode.Parse(body)) as JsonObject ?? new JsonObject();

            if (path == "version-check")
            {
                return VersionCheck(appVersion);
            }
            if (path == "player-account/create")
            {
                if (account.Save == null) { Create(account, (string)request["nickname"]); }
                return new JsonObject { ["unique_id"] = account.UniqueId.ToString() };
            }
            if (path == "player-account/transfer") { return Transfer(account, request); }
            if (account.Save == null) { throw Error(UserDataNotExists); }

            switch (path)
            {
            case "savedata/download":
                {
                    var save = (JsonObject)account.Save.DeepClone();
                    save["secret"] = account.Secret;
                    save["server_url"] = server_.GameUrl;
                    save["paused_quest_master_id"] = account.QuestId;
                    save["message_list"] = new JsonArray(account.Messages.Where(x => (int)x["is_reward_received"] == 0).Select(x => (JsonNode)(int)x["id"]).ToArray());
                    return save;
                }
            case "savedata/edit-player-name":
                account.PlayerInfo["nickname"] = (string)request["nickname"];
                return new JsonObject();
            case "savedata/get-player-detail":
                return PlayerDetail(account);
            case "get-home-data":
                return new JsonObject { ["message_box_id_list"] = new JsonArray(Unreceived(account).Select(x => (JsonNode)(int)x["id"]).ToArray()), ["banner_master_data_version"] = string.Empty };
            case "login-bonus/check-in":
                {
                    var today = DateTime.Now.ToString("yyyy-MM-dd");
                    if (account.LastCheckIn != today) { account.LoginDays++; }
                    account.LastCheckIn = today;
                    account.Save["login_bonus"]["current_day_num"] = account.LoginDays;
                    return new JsonObject { ["login_bonus_day_num"] = account.LoginDays, ["login_bonus_begin_date"] = (string)account.Save["login_bonus"]["begin_date"], ["login_bonus_end_date"] = (string)account.Save["login_bonus"]["end_date"] };
                }
            case "login-bonus/info":
                return LoginBonusInfo(account);
            case "quest/get-viewable":
                return new JsonObject { ["quest_id"] = new JsonArray(server_.Quests.Select(x => (JsonNode)x).ToArray()), ["paused_quest_id"] = account.QuestPaused ? account.QuestId : 0 };
            case "helper-select":
                return new JsonObject { ["helper_info"] = new JsonArray(server_.accounts_.Values.Where(x => x != account && x.Save != null && (int)x.PlayerInfo["help_yaorozu_id"] != 0).Select(x => (JsonNode)Helper(account, x)).ToArray()) };
            case "quest/start":
            case "multi-quest/start":
                {
                    if (account.QuestId != 0) { throw Error(QuestStartInPlayQuestExists); }
                    account.QuestId = (int)request["quest_id"];
                    account.QuestPassword = server_.RandomText(32);
                    account.QuestPaused = false;
                    account.QuestStart = request;
                    return new JsonObject
                    {
                        ["password"] = account.QuestPassword,
                        ["active_events"] = new JsonObject { ["active_event_master_ids"] = new JsonArray(InScheduleEvents(account.QuestId).Select(x => (JsonNode)x).ToArray()), ["in_schedule_event_master_id"] = InScheduleEvents(account.QuestId).FirstOrDefault() },
                        ["free_map_action_points"] = FreeMapActionPoints(account.QuestId),
                    };
                }
            case "quest/pause":
                if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(QuestPauseInvalidParameterQuestID); }
                account.QuestPaused = true;
                return new JsonObject();
            case "quest/resume":
                {
                    if (account.QuestId == 0) { throw Error(QuestResumeNoQuestToResume); }
                    account.QuestPaused = false;
                    var start = account.QuestStart;
                    return new JsonObject
                    {
                        ["quest_status"] = new JsonObject
                        {
                            ["has_continued"] = false,
                            ["password"] = account.QuestPassword,
                            ["yaorozu_party_id"] = (int?)start["yaorozu_party_id"] ?? 0,
                            ["in_schedule_event_master_id"] = InScheduleEvents(account.QuestId).FirstOrDefault(),
                            ["active_event_master_ids"] = new JsonArray(InScheduleEvents(account.QuestId).Select(x => (JsonNode)x).ToArray()),
                            ["start_longitude"] = (double?)start["start_longitude"] ?? 0,
                            ["start_latitude"] = (double?)start["start_latitude"] ?? 0,
                            ["latest_action_point_master_id"] = 0,
                            ["latest_action_point_keycode"] = 0,
                        },
                        ["helper_info"] = (int?)start["helper_yaorozu_info"]?["id"] > 0 ? HelperInfo((JsonObject)start["helper_player_info"], (JsonObject)start["helper_yaorozu_info"]) : null,
                        ["item_info"] = new JsonArray(),
                        ["multi_quest_member_status"] = new JsonArray(),
                    };
                }
            case "quest/give-up-resume":
                if (account.QuestId == 0) { throw Error(QuestCancelResumeNoResumeableQuestExists); }
                account.QuestId = 0;
                return Reward(account, 0);
            case "quest/retire":
                if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(QuestFailedQuestStatusNotFound); }
                account.QuestId = 0;
                return Reward(account, 0);
            case "quest/success":
                {
                    if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(QuestSuccessQuestStatusNotFound); }
                    // The quest's clear rewards from the shipped master data: its zenny, and its experience with the cleared
                    // missions' for each member of the party it started with.
                    var quest = server_.MasterData("Quest/Quest").First(x => (int)x["id_"] == account.QuestId);
                    var missionIds = (request["mission_ids"] as JsonArray ?? new JsonArray()).Select(x => (int)x).ToList();
                    var missions = server_.MasterData("Mission/Mission");
                    int party = (int?)account.QuestStart["yaorozu_party_id"] ?? 0;
                    account.QuestId = 0;
                    // The tutorial quest's clear is kept as the player's progress, which the save data reports.
                    if ((int)quest["id_"] == 1) { account.Save["player_tutorial_quest_done"] = true; }
                    int zenny = (int)quest["rewardZenny_"];
                    account.Add("zenny", zenny);
                    var reward = Reward(account, zenny);
                    reward["exp"] = GiveExp(account, account.Save["yaorozu_party"].AsArray().Where(x => (int)x["party_id"] == party).Select(x => (int)x["yaorozu_id"]),
                        (int)quest["rewardExp_"] + missions.Where(x => missionIds.Contains((int)x["id_"])).Sum(x => (int)x["rewardExp_"]));
                    return reward;
                }
            case "quest/action/battle":
                if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(AfterQuestBattleActionInvalidQuestID); }
                return new JsonObject { ["rewards"] = BattleReward(account, request) };
            case "quest/action/inn":
                {
                    // The stay costs the inn's fee from the shipped master data, with the party's fee ability.
                    if (account.QuestId == 0 || account.QuestId != (int)request["quest_id"]) { throw Error(InnActionQuestNotInPlay); }
                    var inn = server_.MasterData("MapAction/Inn").FirstOrDefault(x => (int)x["id_"] == (int)request["inn_id"]);
                    if (inn == null) { throw Error(InnActionInvalidParameter); }
                    var fee = Fee(account, (int)inn["useZenny_"]);
                    if ((int)account.PlayerInfo["zenny"] < fee) { throw Error(InnActionZennyNotEnough); }
                    account.Add("zenny", -fee);
                    return new JsonObject();
                }
            case "gacha/get-viewable-gacha-list":
                return new JsonObject { ["viewable_gachas"] = ViewableGachas() };
            case "gacha/open":
                return OpenGacha(account, request);
            case "friend/search":
                {
                    var target = server_.FindAccount((ulong)request["target_unique_id"]);
                    if (target == null || target.Save == null || target == account) { throw Error(SearchFriendUserNotFound); }
                    return Friend(account, target);
                }
            case "friend/follow":
                {
                    var target = server_.FindAccount((ulong)request["target_unique_id"]);
                    if (target == null || target.Save == null || target == account) { throw Error(FollowPlayerTryToFollowInvalidUser); }
                    if (!account.Follows.Contains(target.UniqueId)) { account.Follows.Add(target.UniqueId); }
                    return new JsonObject();
                }
            case "friend/unfollow":
                account.Follows.Remove((ulong)request["target_unique_id"]);
                return new JsonObject();
            case "friend/get-follow-list":
                return FriendList(account, account.Follows.Select(server_.FindAccount), request);
            case "friend/get-follower-list":
                return FriendList(account, Followers(account), request);
            case "friend/get-friend-count":
                return new JsonObject { ["following_count"] = account.Follows.Count, ["follower_count"] = Followers(account).Count(), ["friend_bilateral_count"] = Followers(account).Count(x => account.Follows.Contains(x.UniqueId)) };
            case "message-box/get-viewable-message-list":
                return new JsonObject { ["message_list"] = new JsonArray(account.Messages.Select(x => x.DeepClone()).ToArray()) };
            case "message-box/get-viewable-message-id-list":
                return new JsonObject { ["message_ids"] = new JsonArray(account.Messages.Select(x => (JsonNode)(int)x["id"]).ToArray()) };
            case "message-box/receive-message-reward":
                return ReceiveMessage(account, (int)request["message_id"]);
            case "message-box/delete-message":
                account.Messages.RemoveAll(x => (int)x["id"] == (int)request["message_id"]);
                return new JsonObject();
            case "shop/get-product-list":
                return new JsonObject { ["products"] = new JsonArray(server_.Products.Select(x => (JsonNode)x).ToArray()), ["is_birthday_registered"] = account.BirthYear != 0 };
            case "shop/register-birthday":
                {
                    int year = (int)request["year"], month = (int)request["month"];
                    if (year < 1900 || year > DateTime.Now.Year || month < 1 || month > 12) { throw Error(RegisterBirthdayInvalidParameter); }
                    account.BirthYear = year;
                    account.BirthMonth = month;
                    account.PlayerInfo["birthday"] = string.Format("{0:0000}-{1:00}", year, month);
                    return new JsonObject();
                }
            case "shop/ensure-purchasable":
                if (account.BirthYear == 0) { throw Error(EnsurePurchasableBirthDayNotExist); }
                if (!server_.Products.Contains((string)request["product_id"])) { throw Error(HandOverIlligalProductIDDetectedID); }
                return new JsonObject { ["is_purchasable"] = true, ["reason"] = 0 };
            case "shop/extend-equipment":
                return ExtendEquipment(account, (int)request["extend_num"]);
            case "yaorozu/party-update":
                {
                    int party = (int)request["party_id"];
                    var parties = account.Save["yaorozu_party"].AsArray();
                    foreach (var old in parties.Where(x => (int)x["party_id"] == party).ToList()) { parties.Remove(old); }
                    foreach (var member in request["party_member"] as JsonArray ?? new JsonArray())
                    {
                        parties.Add(new JsonObject { ["party_id"] = party, ["yaorozu_num"] = (int)member["yaorozu_num"], ["yaorozu_id"] = (int)member["yaorozu_id"], ["is_battle"] = 0 });
                    }
                    return new JsonObject();
                }
            case "yaorozu/compound":
                {
                    var owned = account.Save["yaorozu"].AsArray().FirstOrDefault(x => (int)x["id"] == (int)request["target_yaorozu_id"]);
                    if (owned == null) { throw Error(YaorozuEnhanceYaoyorozuNotOwned); }
                    if ((int)request["target_rank"] <= (int)owned["material_enhance_rank"]) { throw Error(YaorozuEnhanceInvalidRank); }
                    ChargeEnhance(account, owned, (int)request["target_rank"]);
                    owned["material_enhance_rank"] = (int)request["target_rank"];
                    return new JsonObject();
                }
            case "yaorozu/sell":
                {
                    var ids = (request["target_yaorozu_ids"] as JsonArray ?? new JsonArray()).Select(x => (int)x).ToList();
                    var yaorozu = account.Save["yaorozu"].AsArray();
                    foreach (var sold in yaorozu.Where(x => ids.Contains((int)x["id"])).ToList()) { yaorozu.Remove(sold); }
                    return new JsonObject();
                }
            case "yaorozu/set-yaorozu-as-helper":
                account.PlayerInfo["help_yaorozu_id"] = (int?)request["yaorozu_id"] ?? 0;
                return new JsonObject();
            case "candidate-action-points/all/get":
                return new JsonObject { ["results"] = new JsonArray((request["big_block_ids"] as JsonArray ?? new JsonArray()).Select(id => (JsonNode)CandidatePoints((long)id)).ToArray()) };
            case "quest/continue-battle":
            case "quest/continue-after-fail":
                return ContinueBattle(account, request);
            case "equipment/craft": return CraftEquipment(account, (int)request["recipe_id"]);
            case "equipment/reinforce": return ReinforceEquipment(account, (int)request["equipment_id"]);
            case "equipment/sell": return SellEquipment(account, request["equipment_ids"] as JsonArray);
            case "material/sell": return SellMaterial(account, (int)request["material_master_id"], (int)request["material_num"]);
            case "yaorozu/change-equipment": return ChangeEquipment(account, request);
            case "shop/extend-yaorozu": return ExtendYaorozu(account, (int)request["extend_num"]);
            case "shop/restore-battlecp": return RestoreCp(account, "battle_cp");
            case "shop/restore-questcp": return RestoreCp(account, "quest_cp");
            case "yaorozu/create-yaorozu-grace-matching": return CreateGraceMatching(account, request);
            case "savedata/save-local-data": return SaveLocalData(account, request);
            case "world-mesh/get-weights": return WorldMeshWeights(request);
            case "world-mesh/integrate-weights": return IntegrateWorldMesh(request);
            case "quest/action/clear": return ClearActionPoint(account, request);
            case "quest/consume-map-item": return ConsumeMapItem(account, request);
            case "multi-quest/create-multi-quest-room-unique-id": return CreateMultiQuestRoomUniqueId(account, request);
            case "multi-quest/kick-multi-player": return KickMultiPlayer(account, request);
            case "multi-quest/share-present": return SharePresent(account, request);
            case "multi-quest/action/multi-treasure-box": return OpenMultiTreasureBox(account, request);
            case "multi-quest/action/multi-treasure-box/contribute-zenny": return ContributeZenny(account, request);
            case "multi-quest/action/get_current_contributed_zenny": return CurrentContributedZenny(account, request);
            case "challenge/get-viewable-challenge-list": return ViewableChallenges(account);
            case "information/get-viewable": return ViewableInformations();
            case "event/get-viewable": return ViewableEvents();
            case "event/get-event-detail": return EventDetail((int)request["event_id"]);
            case "quest/action/treasure-box": return TreasureBox(account, request);
            case "quest/action/gather": return Gather(account, request);
            case "quest/action/shop": return Shop(account, request);
            case "quest/action/black-smith": return BlackSmith(account, request);
            case "quest/action/earth-treasure": return EarthTreasure(account, request);
            case "quest/action/communication": return Communication(account, request);
            case "quest/action/buy-communication-present-item": return BuyPresentItem(account, request);
            case "quest/add-likability": return AddLikability(account, request);
            case "quest/present": return Present(account, request);
            case "quest/update-global-params": return UpdateGlobalParams(account, request);
            default:
                if (path.StartsWith("quest/action/") && account.QuestId == 0) { throw Error(QuestFailedQuestStatusNotFound); }
                throw new ServerError(404, new JsonObject { ["status"] = "NG", ["rescode"] = "E_404", ["exception"] = "unknown path " + path });
            }
        }

        /// <summary>A new account's character in each of party 1's three places (made up, not among the gacha's): the tutorial's sally
        /// takes party 1's three places and its helper (MenuTutorialIntroduction), and a quest's end reads the helper at PartyList[3].</summary>
        static readonly int[] StartingParty = { 10003, 10003, 10003 };

        void Create(Account account, string nickname)
        {
            account.UniqueId = server_.NewUniqueId();
            account.Secret = server_.RandomText(32);
            var today = DateTime.Now.Date;
            account.Save = new JsonObject
            {
                ["player_info"] = new JsonObject
                {
                    ["unique_id"] = account.UniqueId, ["nickname"] = nickname ?? string.Empty, ["rank"] = 1, ["zenny"] = 1000,
                    ["free_spirit_ball"] = 50, ["value_spirit_ball"] = 0, ["equipment_limit"] = 100, ["help_yaorozu_id"] = 0,
                    ["birthday"] = string.Empty, ["latest_login_time"] = Now(),
                },
                ["player_war_ticket"] = new JsonArray(), ["map_item"] = new JsonArray(), ["event_point"] = new JsonArray(),
                ["player_lottery_card"] = new JsonArray(), ["yaorozu"] = new JsonArray(StartingParty.Distinct().Select(id => (JsonNode)new JsonObject { ["id"] = id, ["exp"] = 0, ["level"] = 1, ["stock"] = 1, ["material_enhance_rank"] = 0, ["equipment_1"] = 0, ["equipment_2"] = 0, ["is_battle"] = false, ["created_at"] = Now() }).ToArray()),
                ["yaorozu_party"] = new JsonArray(Enumerable.Range(0, 8 * 3).Select(i => (JsonNode)new JsonObject { ["party_id"] = i / 3 + 1, ["yaorozu_num"] = i % 3 + 1, ["yaorozu_id"] = i < 3 ? StartingParty[i] : 0, ["is_battle"] = 0 }).ToArray()),
                ["yaorozu_likability"] = new JsonArray(), ["yaorozu_grace"] = new JsonArray(), ["yaorozu_grace_matching_ids"] = new JsonArray(),
                ["assist_character"] = new JsonArray(), ["assist_character_party"] = new JsonArray(), ["equipment"] = new JsonArray(),
                ["material"] = new JsonArray(), ["player_parameter"] = new JsonArray(), ["communication_present_items"] = new JsonArray(),
                ["login_bonus"] = new JsonObject { ["begin_date"] = today.ToString("yyyy-MM-dd"), ["end_date"] = today.AddDays(30).ToString("yyyy-MM-dd"), ["current_day_num"] = 0, ["login_bonus_info"] = LoginBonusDays(today, today.AddDays(30)) },
                ["server_version"] = "1", ["server_master_version"] = "1", ["sql_script_revision"] = "1",
            };
            account.Messages.Add(new JsonObject
            {
                ["id"] = 1, ["type"] = "Present", ["title"] = "Welcome", ["context"] = string.Empty, ["has_reward"] = true,
                ["reward"] = new JsonArray(new JsonObject { ["item_type"] = "SpiritBall", ["item_id"] = 0, ["item_num"] = 10 }),
                ["is_reward_received"] = 0, ["created_at"] = Now(),
            });
        }

        /// <summary>The helper a quest started with, as its resume reports it (a start without a helper character has none).</summary>
        static JsonObject HelperInfo(JsonObject player, JsonObject yaorozu)
        {
            return new JsonObject
            {
                ["player_unique_id"] = player["player_unique_id"]?.DeepClone(), ["player_rank"] = player["player_rank"]?.DeepClone(),
                ["player_nickname"] = player["player_nickname"]?.DeepClone(), ["is_following"] = player["is_following"]?.DeepClone(),
                ["is_followed"] = player["is_followed"]?.DeepClone(), ["yaorozu_master_id"] = yaorozu["id"]?.DeepClone(),
                ["yaorozu_level"] = yaorozu["level"]?.DeepClone(), ["yaorozu_rank"] = yaorozu["material_enhance_rank"]?.DeepClone(),
                ["yaorozu_stock"] = yaorozu["stock"]?.DeepClone(), ["yaorozu_equipment_1_master_id"] = yaorozu["equipment_1_master_id"]?.DeepClone(),
                ["yaorozu_equipment_2_master_id"] = yaorozu["equipment_2_master_id"]?.DeepClone(),
            };
        }

        /// <summary>
        /// The candidate points of a big block (a third-order area mesh code, 30" by 45"): every 20 m across it, as
        /// base64 of (latitude, longitude) double pairs.
        /// </summary>
        static JsonObject CandidatePoints(long block)
        {
            var d = block.ToString();
            double south = int.Parse(d.Substring(0, 2)) / 1.5 + (d[4] - '0') / 12.0 + (d[6] - '0') / 120.0;
            double west = 100 + int.Parse(d.Substring(2, 2)) + (d[5] - '0') / 8.0 + (d[7] - '0') / 80.0;
            double step = 20 / (6378137.0 * Math.PI / 180);
            var bytes = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(bytes);
            for (var lat = south + step / 2; lat < south + 1 / 120.0; lat += step)
            {
                for (var lng = west + step / 2; lng < west + 1 / 80.0; lng += step / Math.Cos(lat * Math.PI / 180))
                {
                    writer.Write(lat);
                    writer.Write(lng);
                }
            }
            return new JsonObject { ["big_block_id"] = block, ["temporary_points"] = Convert.ToBase64String(bytes.ToArray()), ["fixed_action_points"] = new JsonArray() };
        }

        JsonObject Reward(Account account, int zenny)
        {
            return new JsonObject { ["got_zenny"] = zenny, ["player_rank"] = account.Rank };
        }

        /// <summary>
        /// A won battle's rewards from the shipped master data: each fallen enemy's zenny, and its experience (the game's
        /// ExpFormula for an enemy: 5 * 1.1^(level - 1) * expCoef) for each living party member that the player owns.
        /// </summary>
        JsonObject BattleReward(Account account, JsonObject request)
        {
            var aragami = server_.MasterData("Aragami/AragamiMasterData");
            int zenny = 0, exp = 0;
            foreach (var enemy in request["enemy_group_info"] as JsonArray ?? new JsonArray())
            {
                var data = aragami.FirstOrDefault(x => (string)x["id_"] == (string)enemy["aragami_id"]);
                if (data == null) { throw Error(AfterQuestBattleActionEnemygroupParameterCheckFailed); }
                zenny += (int)data["dropZenny_"];
                exp += (int)Math.Floor(5 * Math.Pow(1.1, (int)data["level_"] - 1) * (double)data["expCoef_"]);
            }
            account.Add("zenny", zenny);
            return new JsonObject { ["got_zenny"] = zenny, ["exp"] = GiveExp(account, (request["active_party_member"] as JsonArray ?? new JsonArray()).Select(x => (int)x), exp), ["player_rank"] = account.Rank };
        }

        /// <summary>Gives the experience to each of the characters that the player owns, as the exp rewards report it.</summary>
        JsonArray GiveExp(Account account, System.Collections.Generic.IEnumerable<int> yaorozuIds, int exp)
        {
            var expTable = server_.MasterData("ExpTable/0");
            var exps = new JsonArray();
            foreach (var id in yaorozuIds)
            {
                var owned = account.Save["yaorozu"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
                if (owned == null) { continue; }
                int total = (int)owned["exp"] + exp;
                var level = expTable.Last(x => (int)x["sum_"] <= total);
                owned["exp"] = total;
                owned["level"] = (int)level["level_"];
                exps.Add(new JsonObject { ["yaorozu_id"] = id, ["got_exp"] = exp, ["current_level"] = (int)level["level_"], ["current_total_exp"] = total, ["exp_to_rankup"] = (int)level["sum_"] + (int)level["need_"] - total, ["bonus_detail"] = new JsonArray() });
            }
            return exps;
        }

        /// <summary>Each gacha of the roll table master data, offered at its first single and ten-draw rolls.</summary>
        JsonArray ViewableGachas()
        {
            var rolls = server_.MasterData("GachaRollTable/GachaRollTable");
            return new JsonArray(rolls.GroupBy(x => (int)x["gachaId_"]).Select(gacha => (JsonNode)new JsonObject
            {
                ["id"] = gacha.Key,
                ["gacha_1_roll_table_master_id"] = FirstRoll(gacha, false),
                ["gacha_10_roll_table_master_id"] = FirstRoll(gacha, true),
                ["gacha_1_opened_num"] = 0,
                ["gacha_10_opened_num"] = 0,
            }).ToArray());
        }

        static int FirstRoll(IGrouping<int, JsonNode> gacha, bool flag10)
        {
            return gacha.Where(x => (bool?)x["flag10_"] == flag10).Select(x => (int)x["id_"]).FirstOrDefault();
        }

        JsonNode OpenGacha(Account account, JsonObject request)
        {
            // The roll table says what a roll costs and how many characters it hands out, from the shipped yaorozu.
            var roll = server_.MasterData("GachaRollTable/GachaRollTable").First(x => (int)x["id_"] == (int)request["gacha_roll_table_master_id"]);
            int cost = (int?)roll["needSpiritBallNum_"] ?? 0;
            // Paid balls only where the table needs them or the client asks for them; else free balls go first.
            bool paid = ((bool?)roll["needPaying_"] ?? false) || (string)request["consumed_material_type"] == "ValueSpiritBall";
            int fromFree = SpendSpiritBalls(account, cost, paid, GachaConsumeMaterialNotEnough), fromValue = cost - fromFree;

            var yaorozuIds = server_.MasterData("GachaDischarge/GachaDischarge").Where(x => (int)x["itemType_"] == 1).Select(x => (int)x["itemId_"]).ToArray();
            var yaorozus = new JsonArray();
            for (int i = 0; i < ((int?)roll["dischargeNum_"] ?? 1); i++)
            {
                int id = yaorozuIds[random_.Next(yaorozuIds.Length)];
                var owned = account.Save["yaorozu"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
                if (owned == null)
                {
                    owned = new JsonObject { ["id"] = id, ["exp"] = 0, ["level"] = 1, ["stock"] = 0, ["material_enhance_rank"] = 0, ["equipment_1"] = 0, ["equipment_2"] = 0, ["is_battle"] = false, ["created_at"] = Now() };
                    account.Save["yaorozu"].AsArray().Add(owned);
                }
                owned["stock"] = (int)owned["stock"] + 1;
                yaorozus.Add(new JsonObject { ["id"] = id, ["yaorozu_stock_num"] = (int)owned["stock"], ["yaorozu_level"] = (int)owned["level"], ["is_new"] = (int)owned["stock"] == 1, ["how"] = "CommonDischarge" });
            }

            // The first draw after the tutorial quest is the tutorial's draw.
            if ((bool?)account.Save["player_tutorial_quest_done"] == true) { account.Save["player_turtorial_gacha_done"] = true; }
            var consumed = new JsonArray();
            if (fromFree > 0) { consumed.Add(new JsonObject { ["consume_type"] = "FreeSpiritBall", ["consume_num"] = fromFree }); }
            if (fromValue > 0) { consumed.Add(new JsonObject { ["consume_type"] = "ValueSpiritBall", ["consume_num"] = fromValue }); }
            return new JsonObject
            {
                ["consumed_materials"] = consumed,
                ["next_time_openable"] = true,
                ["next_time_gacha_roll_table_master_id"] = (int?)request["gacha_roll_table_master_id"] ?? 0,
                ["opened_num"] = 1,
                ["rewards"] = new JsonObject
                {
                    ["yaorozus"] = yaorozus,
                    ["player_rank"] = account.Rank,
                },
            };
        }

        /// <summary>Spends spirit balls, free ones first unless only paid ones may go; refuses with the error code when they are
        /// short. Returns how many free balls went.</summary>
        int SpendSpiritBalls(Account account, int need, bool paidOnly, int shortError)
        {
            int free = (int)account.PlayerInfo["free_spirit_ball"], value = (int)account.PlayerInfo["value_spirit_ball"];
            int fromFree = paidOnly ? 0 : Math.Min(free, need);
            if (value < need - fromFree) { throw Error(shortError); }
            account.Add("free_spirit_ball", -fromFree);
            account.Add("value_spirit_ball", -(need - fromFree));
            return fromFree;
        }

        /// <summary>An ExtendEquipment row of the shipped SpiritBallCost data prices the extension; free balls go first.</summary>
        JsonNode ExtendEquipment(Account account, int extendNum)
        {
            var cost = server_.MasterData("SpiritBallCost/SpiritBallCost").FirstOrDefault(x => (int)x["type_"] == 0 && (int)x["usageOption_"] == extendNum);
            if (cost == null) { throw Error(BuyEquipmentLimitIlligalExtendNum); }
            int limit = (int)account.PlayerInfo["equipment_limit"] + extendNum;
            if (limit > (int)server_.MasterData("PlayerDataMaximum/PlayerDataMaximum")[0]["equipmentAddMaximum_"]) { throw Error(BuyEquipmentLimitExtendLimitOverflow); }
            SpendSpiritBalls(account, (int)cost["value_"], false, BuyEquipmentLimitOutofSpiritBall);
            account.PlayerInfo["equipment_limit"] = limit;
            return new JsonObject { ["equipment_limit"] = limit };
        }

        System.Collections.Generic.IEnumerable<JsonObject> Unreceived(Account account)
        {
            return account.Messages.Where(x => (int)x["is_reward_received"] == 0);
        }

        JsonNode ReceiveMessage(Account account, int messageId)
        {
            var message = account.Messages.FirstOrDefault(x => (int)x["id"] == messageId);
            if (message == null || (int)message["is_reward_received"] != 0) { throw Error(MessageBoxReceiveRewardInvalidParameter); }
            message["is_reward_received"] = 1;
            var reward = new JsonObject { ["player_rank"] = account.Rank };
            var free = new JsonArray();
            foreach (var item in message["reward"].AsArray())
            {
                if ((string)item["item_type"] == "SpiritBall")
                {
                    account.Add("free_spirit_ball", (int)item["item_num"]);
                    free.Add(new JsonObject { ["item_num"] = (int)item["item_num"], ["how"] = "Present" });
                }
                else if ((string)item["item_type"] == "Zenny")
                {
                    account.Add("zenny", (int)item["item_num"]);
                    reward["got_zenny"] = (int)item["item_num"];
                }
            }
            reward["free_spirit_balls"] = free;
            return new JsonObject { ["rewards_detail"] = new JsonArray(new JsonObject { ["message_id"] = messageId, ["reward"] = reward }) };
        }

        System.Collections.Generic.IEnumerable<Account> Followers(Account account)
        {
            return server_.accounts_.Values.Where(x => x.Follows.Contains(account.UniqueId));
        }

        JsonObject Friend(Account account, Account target)
        {
            return new JsonObject
            {
                ["unique_id"] = target.UniqueId,
                ["nickname"] = target.Nickname,
                ["rank"] = target.Rank,
                ["latest_login_time"] = (string)target.PlayerInfo["latest_login_time"],
                ["help_yaorozu"] = new JsonObject { ["id"] = (int)target.PlayerInfo["help_yaorozu_id"], ["level"] = 1, ["stock"] = 1 },
                ["is_following"] = account.Follows.Contains(target.UniqueId),
                ["is_follower"] = target.Follows.Contains(account.UniqueId),
            };
        }

        JsonObject Helper(Account account, Account helper)
        {
            int id = (int)helper.PlayerInfo["help_yaorozu_id"];
            var yaorozu = helper.Save["yaorozu"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
            return new JsonObject
            {
                ["player_info"] = new JsonObject { ["player_unique_id"] = helper.UniqueId, ["player_rank"] = helper.Rank, ["player_nickname"] = helper.Nickname, ["is_following"] = account.Follows.Contains(helper.UniqueId), ["is_followed"] = helper.Follows.Contains(account.UniqueId) },
                ["yaorozu_info"] = new JsonObject { ["id"] = id, ["level"] = (int?)yaorozu?["level"] ?? 1, ["stock"] = (int?)yaorozu?["stock"] ?? 1, ["material_enhance_rank"] = (int?)yaorozu?["material_enhance_rank"] ?? 0 },
            };
        }

        JsonNode FriendList(Account account, System.Collections.Generic.IEnumerable<Account> friends, JsonObject request)
        {
            int perPage = (int?)request["user_per_page"] ?? 0, page = (int?)request["page_index"] ?? 0;
            var list = friends.Where(x => x != null && x.Save != null);
            if (perPage > 0) { list = list.Skip(perPage * (page - 1)).Take(perPage); }
            return new JsonObject { ["friends"] = new JsonArray(list.Select(x => (JsonNode)Friend(account, x)).ToArray()) };
        }

        JsonNode PlayerDetail(Account account)
        {
            var info = account.PlayerInfo;
            return new JsonObject
            {
                ["player_info"] = new JsonObject
                {
                    ["unique_id"] = account.UniqueId, ["nickname"] = account.Nickname, ["rank"] = account.Rank, ["zenny"] = (int)info["zenny"],
                    ["free_spirit_ball"] = (int)info["free_spirit_ball"], ["value_spirit_ball"] = (int)info["value_spirit_ball"],
                    ["equipment_limit"] = (int)info["equipment_limit"], ["yaorozu_count"] = account.Save["yaorozu"].AsArray().Count,
                    ["equipment_count"] = account.Save["equipment"].AsArray().Count, ["material_type_count"] = account.Save["material"].AsArray().Count,
                },
                ["friend_info"] = new JsonObject { ["following_count"] = account.Follows.Count, ["follower_count"] = Followers(account).Count(), ["friend_bilateral_count"] = Followers(account).Count(x => account.Follows.Contains(x.UniqueId)) },
                ["player_record"] = new JsonObject { ["login_count"] = account.LoginDays, ["total_move_distance"] = 0.0 },
                ["quest_record"] = new JsonObject(),
            };
        }
    }
}
