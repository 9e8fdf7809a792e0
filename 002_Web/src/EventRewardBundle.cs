/*
 * Builds a table from event id to that event's point-reward records, sorted by neededEventPoint_.
 * NextAimEventPoint returns the next reward threshold above the player's points. It treats the
 * rewards as repeating in cycles whose length is the highest threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class EventRewardBundle : Singleton<EventRewardBundle>
{
    public class EventRewardData
    {
        public EventRewardData(List<EventPointRewardMasterData> datas)
        {
            MasterDatas = datas;
            // MasterDatas is the list that was passed in, so the sort below reorders the caller's
            // list in place.
            Comparison<EventPointRewardMasterData> comparison = (a, b) =>
            {
                return Comparer<int>.Default.Compare(a.neededEventPoint_, b.neededEventPoint_);
            };
            // ソートする
            MasterDatas.Sort(comparison);
            // LoopRange is the largest threshold; when it is 0 or less, IsValid is false.
            LoopRange = datas.Max(x => x.neededEventPoint_);
        }

        public List<EventPointRewardMasterData> MasterDatas { get; private set; }
        public int LoopRange { get; private set; }

        public bool IsValid
        {
            get { return LoopRange > 0; }
        }
    }

    public EventRewardBundle()
    {
        Table = EventPointRewardMasterDataBundle.Load()
                .values_
                .Merge2Dictionary(x => x.eventId_, x => x)
                .ToDictionary(x => x.Key, x => new EventRewardData(x.Value));
    }

    private Dictionary<int, EventRewardData> Table { get; set; }

    public int NextAimEventPoint(int eventId, int currentEventPoint)
    {
        var eventRewartdData = Table.GetValueOrDefault(eventId);
        // Returns -1 when there is no target: the event is unknown or its LoopRange is 0 or less.
        if (eventRewartdData == null || !eventRewartdData.IsValid)
        {
            return -1;
        }
        // Example: thresholds 100, 300 and 500 give a LoopRange of 500. With 1320 points the
        // remainder is 320, and SkipWhile passes over 100 and 300. The result is 500 + 1000 =
        // 1500.
        var modEventPoint = currentEventPoint % eventRewartdData.LoopRange;
        var master = eventRewartdData.MasterDatas
                     // 超えているものは飛ばす
                     .SkipWhile(x => x.neededEventPoint_ <= modEventPoint)
                     // 次のrewardを取得
                     .FirstOrDefault();

        return master.neededEventPoint_ + (currentEventPoint - modEventPoint);
    }
}
