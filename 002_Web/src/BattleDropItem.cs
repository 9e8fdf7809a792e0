/*
 * Rolls enemy drops and collects them over a battle. EnemyDropItem rolls one defeated enemy's
 * money, item count and likability gain at construction. BattleDropItemHolder adds each enemy only
 * once, keeps a running money total and drop list, and turns the list into web records for the
 * reward request.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyDropItem<T> where T:IBattleAvatarModel<T>
{
    readonly public int zenny_;     // 落とすゼニー
    readonly public int itemDropNum_;// 落とす個数
    readonly public string aragamiId_;
    readonly public BattleAvatar<T> aragami_;
    readonly public bool likabilityUp_;

    public EnemyDropItem(BattleAragamiAvatar<T> aragami)
    {
        var enemy = aragami.Data.AragamiData;
        // Negative money drops are clamped to 0.
        zenny_ = Mathf.Max(0, enemy.DropZenny);
        aragami_ = aragami;
        aragamiId_ = enemy.AragamiId;
        // The draws run in a fixed order: item drop, then double drop only if the item drop
        // succeeded, then likability. A successful drop gives 2 items when the event double-drop
        // roll succeeds and 1 otherwise.
        if (Battle.Instance.Random.CoinToss(enemy.DropItemRatePercent))
        {
            var percent = Singleton<EventBonusBundle>.Instance.GetDoubleDropPercent(aragamiId_, Battle.GetGameData().ActiveEventIds);
            itemDropNum_ = Battle.Instance.Random.CoinToss(percent) ? 2 : 1;
        } else {
            itemDropNum_ = 0;
        }
        likabilityUp_ = Battle.Instance.Random.CoinToss(enemy.masterData_.LikabilityUpRatePercent);
    }

}

[System.Serializable]
public class BattleDropItemHolder
{
    [SerializeField]
    int zenny_;
    [SerializeField]
    List<BattleEnemyDropCacheData> items_ = new List<BattleEnemyDropCacheData>();
    public int Zenny
    {
        get { return zenny_; }
        private set { zenny_ = value; }
    }
    public List<BattleEnemyDropCacheData> ItemDropList { get { return items_; } }
    public int DropItemNum { get { return ItemDropList.Sum(x=>x.ItemDropNum); } }


    /// <summary>
    /// Returns null for a missing avatar and for an enemy already recorded with the same wave,
    /// aragami id and alignment order. This keeps repeated death reports from adding money or items
    /// twice.
    /// </summary>
    private EnemyDropItem<T> AddDrop<T>(int waveNo, BattleAragamiAvatar<T> aragami) where T : IBattleAvatarModel<T>
    {
        if (aragami == null)
        {
            return null;
        }
        var data = aragami.Data.AragamiData;
        if (ItemDropList.Any(d => d.IsSameIndividual(waveNo, data.AragamiId, aragami.Data.AlignmentOrder)))
        {
            return null;
        }
        
        var item = new EnemyDropItem<T>(aragami);

        Zenny += item.zenny_;
        ItemDropList.Add(new BattleEnemyDropCacheData(waveNo, item.aragamiId_, aragami.Data.AlignmentOrder, item.itemDropNum_, item.likabilityUp_));
        return item;
    }

    public List<EnemyDropItem<T>> AddDropItemsBy<T>(int waveNo, IEnumerable<BattleAvatar<T>> deadAvatars) where T : IBattleAvatarModel<T>
    {
        // Avatars that are not aragami avatars cast to null and are then filtered out, together
        // with duplicates.
        return deadAvatars.Select(e => AddDrop(waveNo, e as BattleAragamiAvatar<T>)).Where(x=>x!=null).ToList();
    }

    public Web.EnemyGroupInfo[] ToWeb()
    {
        return ItemDropList.Select(src => new Web.EnemyGroupInfo(src.AragamiId, src.ItemDropNum, src.IsLiked)
        ).ToArray();
    }
}
