using System;
using System.Collections.Generic;
using System.Linq;

#if false // the build takes MapAbilityFilterType.cs
public enum MapAbilityFilterType
{
    /// <summary>
    /// フィールドワーク
    /// </summary>
    FieldWork = 0,

    /// <summary>
    /// 手数料
    /// </summary>
    Fee,

    /// <summary>
    /// 宝箱
    /// </summary>
    Treasure,

    /// <summary>
    /// 採取
    /// </summary>
    Fishing,

    /// <summary>
    /// 採掘
    /// </summary>
    Mining,

    /// <summary>
    /// 捕獲
    /// </summary>
    Catching,

    /// <summary>
    /// 穴掘り
    /// </summary>
    HoleDig,

    /// <summary>
    /// 宝箱(ゼニー)
    /// </summary>
    MultiTreasureZenny,
}
#endif

public static class MapAbilityFilter
{
    public static List<MapAbilityData> GetFilteredAbility(QuestGameData game, MapAbilityFilterType type)
    {
        // A null game gives an empty list, never null.
        if(game == null)
        {
            return new List<MapAbilityData>();
        }
        var ability = game.AbilityController.GetAbilityData(GetFilterFunc(type));
        return ability.ToList();
    }

    /// <summary>
    /// あるかないかの判定
    /// </summary>
    public static bool HasAbility(QuestGameData game, MapAbilityFilterType type)
    {
        if (game == null)
        {
            return false;
        }
        return game.AbilityController.ExistAbility(GetFilterFunc(type));
    }

    public static Func<MapAbilityData, bool> GetFilterFunc(MapAbilityFilterType type)
    {
        switch (type)
        {
            case MapAbilityFilterType.FieldWork:
                return IsFieldWork;

            case MapAbilityFilterType.Fee:
                return IsFee;

            case MapAbilityFilterType.Treasure:
            // MultiTreasureZenny uses the same filter as Treasure.
            case MapAbilityFilterType.MultiTreasureZenny:
                return IsTreasure;

            case MapAbilityFilterType.Fishing:
                return IsFishing;
            case MapAbilityFilterType.Mining:
                return IsMining;
            case MapAbilityFilterType.Catching:
                return IsCatching;
            case MapAbilityFilterType.HoleDig:
                return IsHoleDig;
            // Unknown types match nothing.
            default:
                return (m) => false;
        }
    }

    /// <summary>
    /// These three effect types count as gathering, and the gather kind is held in OptionValueInt.
    /// </summary>
    public static bool IsGathering(AbilityProperty.MapAbilityType type)
    {
        return type == AbilityProperty.MapAbilityType.NoNeedPickItem ||
            type == AbilityProperty.MapAbilityType.PickItemUp ||
            type == AbilityProperty.MapAbilityType.PickItemDown;
    }

    public static bool IsExpType(AbilityProperty.MapAbilityType type)
    {
        return type == AbilityProperty.MapAbilityType.EntireExpUp ||
            type == AbilityProperty.MapAbilityType.SelfExpUp;
    }

    public static bool IsMining(MapAbilityData data)
    {
        // Gathering abilities are told apart by OptionValueInt holding a MapActionGatheringType value.
        return IsGathering(data.EffectType) && data.OptionValueInt == (int)MapActionGatheringType.Mining;
    }

    public static bool IsFishing(MapAbilityData data)
    {
        return IsGathering(data.EffectType) && data.OptionValueInt == (int)MapActionGatheringType.Fishing;
    }

    public static bool IsCatching(MapAbilityData data)
    {
        return IsGathering(data.EffectType) && data.OptionValueInt == (int)MapActionGatheringType.InsectCatch;
    }

    public static bool IsHoleDig(MapAbilityData data)
    {
        return IsGathering(data.EffectType) && data.OptionValueInt == (int)MapActionGatheringType.HoleDig;
    }

    public static bool IsFieldWork(MapAbilityData data)
    {
        return IsExpType(data.EffectType);
    }

    public static bool IsFee(MapAbilityData data)
    {
        return data.EffectType == AbilityProperty.MapAbilityType.ChangeFee;
    }

    public static bool IsTreasure(MapAbilityData data)
    {
        return data.EffectType == AbilityProperty.MapAbilityType.UnlockOdds;
    }
}
