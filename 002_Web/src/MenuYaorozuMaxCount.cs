/*
 * Counts how many yaorozu a player can collect at the current time. Entries with picture book id 0
 * are dropped. Entries tied to an event in the event master whose start date has passed are
 * counted, and the rest count only when their event id is 0. Setup does nothing until both masters
 * are loaded; IsSet shows that a count has been made.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 霊群数をカウントする
/// </summary>
public class MenuYaorozuMaxCount
{
    private readonly MenuYaorozuMasterHolder yaorozuMaster_;
    private readonly MenuEventMasterHolder eventMaster_;
    private int maxCount_;
    private bool isSet_;

    public MenuYaorozuMaxCount(MenuYaorozuMasterHolder yaoMaster, MenuEventMasterHolder evMaster)
    {
        yaorozuMaster_ = yaoMaster;
        eventMaster_ = evMaster;
        maxCount_ = 0;
        isSet_ = false;
    }

    /// <summary>
    /// 霊群の最大数
    /// </summary>
    public int MaxCount { get { return maxCount_; } }

    public bool IsSet { get { return isSet_; } }

    /// <summary>
    /// 霊群の最大数を取得
    /// </summary>
    public void Setup()
    {
        // Returns without touching maxCount_ or isSet_ until both masters are loaded.
        if (!yaorozuMaster_.IsLoad || !eventMaster_.IsLoad) { return; }

        // Works on a copy, so the RemoveAll calls below leave the master data unchanged.
        List<YaorozuMasterData> listMaster = new List<YaorozuMasterData>(yaorozuMaster_.Values);

        // 最大数
        maxCount_ = 0;

        // IDを持たない霊群を削除
        listMaster.RemoveAll(masterData => 0 == masterData.pictureBookId_);
        // One timestamp for the whole pass keeps every event check at the same instant.
        DateTime nowTime = DateTime.Now;

        // 開催中のイベント
        foreach (EventMasterData evMaster in eventMaster_.Values)
        {
            // イベント霊群数のカウント
            maxCount_ += listMaster.Count(masterData => EventCheck(evMaster, masterData, nowTime));

            // カウント済みのイベント霊群を除外
            listMaster.RemoveAll(masterData => EventCheck(evMaster, masterData, nowTime));
        }

        // イベント霊群以外の数を加算
        maxCount_ += listMaster.Count(masterData => 0 == masterData.eventId_);

        // Example: of 5 entries, one has picture book id 0, two belong to started event 3, one to
        // unstarted event 4 and one has event id 0; the result is 2 + 1 = 3, since the event 4
        // entry is neither counted nor has id 0.
        isSet_ = true;
    }

    /// <summary>
    /// イベント霊群であるか
    /// </summary>
    private bool EventCheck(EventMasterData evMaster, YaorozuMasterData yaoMaster, DateTime nowTime)
    {
        // イベント未開催
        if (nowTime.CompareTo(evMaster.StartDate) < 0) { return false; }
        // Only the start date is checked, so an event counts from its StartDate onward.
        return evMaster.id_ == yaoMaster.eventId_;
    }
}
