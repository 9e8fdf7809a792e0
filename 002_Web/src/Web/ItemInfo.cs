/*
 * Defines serializable records for friends and items in the Web namespace. ItemInfo and Item both
 * store the item type as a string and turn it into ItemType only when it is read: ItemInfo falls
 * back to None and caches the result, while Item parses strictly on every read. ItemInfoEx adds a
 * check for whether an ItemInfo can be used at all.
 */
using System;

namespace Web
{
    [Serializable]
    public class Friend
    {
        public ulong unique_id;
        public string nickname;
        public int rank;
        public string latest_login_time;
        public Yaorozu help_yaorozu;
        public bool is_following;
        public bool is_follower;
    }

    [Serializable]
    public class ItemInfo
    {
        public string item_type;

        /// <summary>
        /// Stays null until ItemType is first read and holds the parsed value from then on, so
        /// later changes to item_type are not picked up.
        /// </summary>
        private ItemType? cacheType_;

        public ItemType ItemType {
            get {
                if (cacheType_ != null) {
                    return (ItemType) cacheType_;
                }

                cacheType_ = EnumEx.ParseOrSeed(item_type, ItemType.None);
                
                // A result of Invalid is also stored as None, so this getter never returns
                // Invalid.
                if (cacheType_ == ItemType.Invalid) {
                    cacheType_ = ItemType.None;
                }

                return (ItemType) cacheType_;
            }
        }

        public int item_id;
        public int item_num;

        public ItemData ToItemData()
        {
            return ItemData.LoadItem(ItemType, item_id);
        }
    }

    [Serializable]
    public class Item
    {
        public string item_type;

        public ItemType ItemType {
            get {
                // Enum.Parse throws on null or on text that names no ItemType member, and it runs
                // again on every read because nothing is cached.
                return (ItemType) Enum.Parse(typeof(ItemType), item_type);
            }
        }

        public int item_id;
        public int item_num;
        public bool is_new;
    }


    [Serializable]
    public class GotItem : Item
    {
        public enum How
        {
            ClearReward,
            NoContinueReward,
            FreeMissionReward,
            PurifyPointReward,
            EventReward
        }

        public How how;
    }

    public static class ItemInfoEx
    {
        public static bool IsNullOrInvalid(this ItemInfo info)
        {
            // Evaluation stops at the first true test, so item_type and item_id are only read when
            // info is not null.
            return info == null || info.item_type.IsNullOrEmpty() ||
                   !UniqueMasterData.IsValidId(info.item_id);
        }
    }
}
