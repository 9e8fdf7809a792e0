/*
 * Extension methods that sort QuestType values into a single, multi or none large type, tell
 * whether a quest splits its map, and give the grid side length for split maps.
 */
using UnityEngine;

public static class QuestTypeEx
{
    public static bool IsSatisfy(this QuestType self, ConditionQuestType condition)
    {
        // A condition of Both accepts every quest type.
        if (condition == ConditionQuestType.Both) { return true; }

        // Any type outside Single passes a condition other than Both and Single. A Free quest maps
        // to None, so IsSingleQuest is false, and comparing it with a false condition check gives
        // true.
        return self.IsSingleQuest() == (condition == ConditionQuestType.Single);
    }

    public static bool IsSingleQuest(this QuestType self)
    {
        return self.ToLargetType() == QuestLargeType.Single;
    }

    public static bool IsMultiQuest(this QuestType self)
    {
        return self.ToLargetType() == QuestLargeType.Multi;
    }

    /// <summary>
    /// マップ分割されるマルチクエストか.
    /// </summary>
    /// <param name="self"></param>
    public static bool IsMapMultiQuest(this QuestType self)
    {
        // Only these two types split the map; NormalMulti is multi without a split.
        return self == QuestType.LongMapMulti
            || self == QuestType.ShortMapMulti;
    }

    public static int GetMapSplitSize(this QuestType self)
    {
        switch (self)
        {
            case QuestType.LongMapMulti:
                // Used as the grid side length, so LongMapMulti has 3 by 3 = 9 cells and
                // ShortMapMulti has 2 by 2 = 4.
                return 3;
            case QuestType.ShortMapMulti:
                return 2;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 大分類を取得.
    /// </summary>
    /// <param name="self"></param>
    public static QuestLargeType ToLargetType(this QuestType self)
    {
        switch (self)
        {
            case QuestType.NormalMulti:
            case QuestType.ShortMapMulti:
            case QuestType.LongMapMulti:
                return QuestLargeType.Multi;

            case QuestType.Story:
            case QuestType.Event:
                return QuestLargeType.Single;

            // Free and any unlisted type fall into None, which counts as neither single nor multi.
            case QuestType.Free:
                return QuestLargeType.None;

            default:
                return QuestLargeType.None;
        }
    }
}
