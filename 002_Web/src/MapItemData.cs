/*
 * Pairs a map item's ItemData with an owned count. The constructor looks the item up through
 * MapItemItemData.Load, and Load discards the result when that lookup failed, so instances from
 * Load always have a wrapper. Num clamps writes to the per-type maximum, and DisplayNum clamps
 * again to the global stack limit.
 */
using System;
using UnityEngine;


public class MapItemData
{
    private int num_;
    private MapItemItemData item_;
    private MapItemData(int id, int num = 0) {
        item_ = MapItemItemData.Load(id);
        Num = num;
    }

    /// <summary>
    /// マスターデータ
    /// </summary>
    public MapItemMasterData MasterData
    {
        get { return item_.MasterData; }
    }

    /// <summary>
    /// アイテムデータ
    /// </summary>
    public MapItemItemData ItemData
    {
        get { return item_; }
    }

    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get { return MasterData.id_; }
    }

    /// <summary>
    /// 数
    /// </summary>
    /// <remarks>
    /// キャパオーバーしてる場合があるので代わりのプロパティを使用してください
    /// </remarks>
    public int Num
    {
        get { return num_; }
        set
        {
            // IsValid is checked first because reading Type needs the wrapper. For an invalid item
            // the upper bound is int.MaxValue, so only negatives are raised to 0. Example: with a
            // maximum of 99, a write of 150 stores 99 and a write of -5 stores 0.
            var max = IsValid ? MapItemProperty.GetMaxCount(Type) : int.MaxValue;
            num_ = Mathf.Clamp(value, 0, max);
        }
    }

    /// <summary>
    /// 表示数
    /// </summary>
    /// <remarks>
    /// キャパ超えの場合は可能最大数を返す
    /// </remarks>
    public int DisplayNum
    {
        get { return Mathf.Clamp(Num, 0, Singleton<PlayerDataMaximum>.Instance.stackItemMaximum); }
    }

    public Sprite Icon { get { return item_.Icon; } }
    public string Name { get { return item_.Name; } }
    public string Description { get { return item_.Description; } }

    public MapItemType Type
    {
        get { return MasterData.Type; }
    }

    /// <summary>
    /// 所持アイテムとして有効かどうか
    /// </summary>
    public bool IsValid {
        get { return item_ != null; }
    }

    /// <summary>
    /// ロード
    /// </summary>
    public static MapItemData Load(int id, int num = 0) 
    {
        MapItemData data = new MapItemData(id, num);
        if (!data.IsValid) return null;
        return data;
    }
}
