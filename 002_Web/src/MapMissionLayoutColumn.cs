/*
 * One row of the single-quest mission list, built on a MissionTask prefab instance. It has a
 * title, bar and counter but no description. On top of the base column it toggles an achievement
 * stamp and wires a detail button that opens the detail window for this row's mission. The
 * IActivatable members report whether the row's object is active and destroy it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class MapMissionLayoutColumn : MapMissionColumn, IActivatable
{
    private Button detailButton_;
    private RectTransform stamp_;

    public MapMissionLayoutColumn(Transform tr)
        : base(tr, "TaskGroup/TextMissionInfo", null, "TaskGroup/Progress/Bar", "Slider", "TaskGroup/Progress/Count/TextCount")
    {
        Set(out stamp_, "TaskGroup/Progress/AchievementGroup/Achievement");
        Set(out detailButton_, "BtnMissionDetail");
    }

    public override void Setup(MissionData data, QuestGameData game)
    {
        base.Setup(data, game);
        stamp_.N(s => s.gameObject.SetActive(data.IsAchieved));
        detailButton_.N(b =>
        {
            // Setup can run again on the same button, so old listeners are cleared first;
            // otherwise one click would also open details for missions set earlier.
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(() => MapMissionMenu.ShowMissionDetailOrSkip(data));
        });
    }

    public bool GetActive()
    {
        return Parent.gameObject.activeSelf;
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(Parent.gameObject);
    }
}
