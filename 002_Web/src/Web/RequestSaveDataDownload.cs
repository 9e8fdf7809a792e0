/*
 * Request and response for savedata/download. The request fills in its device, OS and platform
 * fields in its constructor, so callers only need to create it. The response carries the player's
 * full saved state: account, currencies, tickets, items, Yaorozu and parties, equipment,
 * materials, parameters, login bonus, message ids, tutorial flags and server version strings. Many
 * nested classes here share names with namespace-level types; inside this class the nested types
 * take precedence.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestSaveDataDownload : WebOperator.RequestMessage {
        public string device;
        public string os;
        public string platform;

        /// <summary>
        /// The values come from the running device when the object is built, so an instance kept
        /// for later still holds those values.
        /// </summary>
        public RequestSaveDataDownload() {
            device = UnityEngine.SystemInfo.deviceModel;
            // Utility.Platform supplies os and ApplicationEx supplies platform, so the two can
            // differ.
            os = Utility.Platform();
            platform = NorneRel.ApplicationEx.simplePlatform_;
        }
        public override string Path {
            get {
                return "savedata/download";
            }
        }
    }

    [Serializable]
    public class ResponseSaveDataDownload {
        [Serializable]
        public class PlayerInfo {
            public ulong unique_id;
            public string nickname;
            public int rank;
            public int zenny;
            public int free_spirit_ball;
            public int value_spirit_ball;
            public int equipment_limit;
            /// <summary>
            /// A single id, while the friend search response returns the full helper Yaorozu.
            /// </summary>
            public int help_yaorozu_id;
            public string birthday;
            public string latest_login_time;
        }
        [Serializable]
        public class Ticket {
            public int ticket_id;
            public int ticket_count;
        }
        [Serializable]
        public class MapItem {
            public int item_id;
            public int item_num;
            public string item_type;
        }
        [Serializable]
        public class EventPoint {
            public int event_id;
            public int event_point;
        }
        /// <summary>
        /// Has no fields, and no field in this response uses it.
        /// </summary>
        [Serializable]
        public class PlayerMoveProvince {
        }
        /// <summary>
        /// Declared inside this class, so the yaorozu array below uses this shape and not the
        /// namespace-level Yaorozu.
        /// </summary>
        [Serializable]
        public class Yaorozu {
            public int id;
            public int exp;
            public int level;
            public int stock;
            public int material_enhance_rank;
            public int equipment_1;
            public int equipment_2;
            /// <summary>
            /// A bool here, while YaorozuParty.is_battle is an int.
            /// </summary>
            public bool is_battle;
            public string created_at;
        }
        [Serializable]
        public class YaorozuParty {
            public int party_id;
            public int yaorozu_num;
            /// <summary>
            /// Each entry is one slot: yaorozu_num gives the slot in party_id, and yaorozu_id gives
            /// the Yaorozu in it, matching RequestYaorozuPartyUpdate.PartyMember.
            /// </summary>
            public int yaorozu_id;
            public int is_battle;
        }
        [Serializable]
        public class AssistCharacterParty {
            public int yaorozu_party_id;
            public int assist_character_index;
            public int assist_character_master_id;
        }
        [Serializable]
        public class Equipment {
            public int id;
            public int equipment_master_id;
            /// <summary>
            /// Unlike the other ids in this response, this one is a string.
            /// </summary>
            public string ability_id;
            public int reinforce_level;
        }
        [Serializable]
        public class Material {
            public int material_master_id;
            public int material_num;
        }
        [Serializable]
        public class PlayerParameter {
            public string name;
            public int value;
        }
        [Serializable]
        public class PresentItem {
            public int communication_present_item_master_id;
            public int num;
        }
        [Serializable]
        public class LoginBonus {
            [Serializable]
            public class Info {
                public int day_num;
                public string title;
                public string text;
                /// <summary>
                /// Uses Item, while ResponseLoginBonusInfo uses ItemInfo for the same kind of day
                /// entry.
                /// </summary>
                public Item[] rewards;
            }

            public string begin_date;
            public string end_date;
            /// <summary>
            /// Unlike the standalone login bonus info response, this one also returns the current
            /// day.
            /// </summary>
            public int current_day_num;
            public Info[] login_bonus_info;
        }
        [Serializable]
        public class YaorozuLikability {
            public int yaorozu_master_id;
            public int value;
        }

        public string secret;
        public string server_url;
        public int paused_quest_master_id;
        /// <summary>
        /// The spelling is part of the field name and must match the key in the response for the
        /// value to load.
        /// </summary>
        public bool player_turtorial_gacha_done;
        public bool player_tutorial_quest_done;
        public bool player_prologue_done;
        public bool player_first_chapter_done;
        public bool is_beginner_set_purchased;
        public PlayerInfo player_info;
        /// <summary>
        /// The same Ticket shape is used for war tickets and lottery cards.
        /// </summary>
        public Ticket[] player_war_ticket;
        public MapItem[] map_item;
        public EventPoint[] event_point;
        public Ticket[] player_lottery_card;
        public Yaorozu[] yaorozu;
        public YaorozuParty[] yaorozu_party;
        public YaorozuLikability[] yaorozu_likability;
        public int[] yaorozu_grace;
        public int[] yaorozu_grace_matching_ids;
        public int[] assist_character;
        public AssistCharacterParty[] assist_character_party;
        public Equipment[] equipment;
        public Material[] material;
        public PlayerParameter[] player_parameter;
        public PresentItem[] communication_present_items;
        public LoginBonus login_bonus;
        /// <summary>
        /// Holds only message ids; the message content comes from the message box list request.
        /// </summary>
        public int[] message_list;
        public string server_version;
        public string server_master_version;
        public string sql_script_revision;
    }

}
