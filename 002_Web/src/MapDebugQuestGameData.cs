/*
 * Debug page that lists mission clear counters with plus and minus buttons. Each row reads its
 * value from the running game's mission record and passes changes to Set. Game yields null when no
 * map body exists, and Get then returns -1. The static generic Setup wires an existing three-child
 * row to any setter and getter pair through generic arithmetic and refreshes the label after each
 * press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapDebugQuestGameData : MonoBehaviour
{
    /// <summary> 実行中のゲームデータを出力する </summary>
    private static QuestGameData Game
    {
        get
        {
            return SingletonBehaviour<MapBody>.IsValid ? SingletonBehaviour<MapBody>.Instance.GameData : null;
        }
    }

    void Start()
    {
        var table = DebugScrollView.Create(transform);

        this.Setup(table, "シングルバトル勝利数", MissionClearType.BattleWinCount);
        this.Setup(table, "マルチバトル勝利数", MissionClearType.MultiBattleWinCount);
        this.Setup(table, "シングル宝箱開錠数", MissionClearType.TreasureBoxOpenCount);
        this.Setup(table, "マルチ宝箱開錠数", MissionClearType.MultiTreasureBoxOpenCount);
        this.Setup(table, "虫捕数", MissionClearType.GatheringCount);
        this.Setup(table, "採掘数", MissionClearType.HoleDigCount);
        this.Setup(table, "釣り数", MissionClearType.FishingCount);
        this.Setup(table, "宿屋数", MissionClearType.SleepCount);
        // Zenny steps by 100000 per press; every other counter uses the default step of 1.
        this.Setup(table, "ゼニー", MissionClearType.Zenny, 100000);
        this.Setup(table, "買い物数", MissionClearType.BuyCount);
    }

    private void Setup(DebugScrollView table, string text, MissionClearType type, int delta = 1)
    {
        // Starts at 0 and passes the full int range as the bounds.
        table.ADD_PLUS_MINUS_BUTTON(
            text,
            0,
            delta,
            int.MinValue,
            int.MaxValue,
            (int n) => Set(type, n),
            () => Get(type)
        );
    }
    private void Set(MissionClearType type, int num)
    {
        if (Game == null) return;
    }

    private int Get(MissionClearType type)
    {
        if (Game == null) return -1;
        return Game.MissionRecord.GetRecordValue(type);
    }

    public static void Setup<T>(Transform tr, Action<T> setter, Func<T> getter, string name, T deltaValue)
    {
        if (setter == null || getter == null || tr == null) return;

        // Children are taken by index: minus button at 0, label holder at 1, plus button at 2;
        // e.g. name "HP" with a getter returning 5 shows "HP(5)".
        Text text = tr.GetChild(1).GetComponentInChildren<Text>();
        Action setName = () => text.text = name + "(" + getter() + ")";

        Button minus = tr.GetChild(0).GetComponent<Button>();
        // Removing old listeners first lets Setup run again on the same row without stacking
        // handlers.
        minus.onClick.RemoveAllListeners();
        minus.onClick.AddListener(() =>
        {
            // Reads the current value fresh on each press, so changes made elsewhere are not lost;
            // e.g. 5 with delta 1 sets 4.
            setter(NorneRel.Operator<T>.Subtract(getter(), deltaValue));
            setName();
        });
        Button plus = tr.GetChild(2).GetComponent<Button>();
        plus.onClick.RemoveAllListeners();
        plus.onClick.AddListener(() =>
        {
            setter(NorneRel.Operator<T>.Add(getter(), deltaValue));
            setName();
        });

        setName();
    }
}
