/*
 * One mission button in the multi-quest window. Its title path is built from the transform's own
 * name, so a transform named "Main" reads "BtnMain/Normal/Text", and it has no description, bar or
 * counter. Setup hides the button for a null mission. Otherwise it fills the title, keeps the
 * button visible and linked to the detail window only while the mission is unachieved, drops
 * reward action points that have vanished, and shows the remaining ones only once the mission is
 * achieved. SetActive toggles just the button, not the whole column.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class MapMultiMissionColumn : MapMissionColumn
{
    private CachedComponentFinder<Button> cachedButton_ = new CachedComponentFinder<Button>(string.Empty);

    public MapMultiMissionColumn(Transform tr)
        : base(tr, StringExtensions.Formats("Btn{0}/Normal/Text", tr.name), null, null, null, null)
    {
        // Starts empty; Setup only reads and removes entries from it.
        RewardActionPoints = new Dictionary<int, RectTransform>();
    }

    public Button DetailButton
    {
        get
        {
            return cachedButton_.GetComponentInChildren(Parent);
        }
    }

    public Dictionary<int, RectTransform> RewardActionPoints { get; private set; }

    public override void Setup(MissionData data, QuestGameData game)
    {
        if (data == null)
        {
            DetailButton.gameObject.SetActive(false);
            return;
        }

        base.Setup(data, game);
        SetActive(!data.IsAchieved);
        // The old listener is replaced on each call, so the button opens only the latest mission's
        // details.
        if (!data.IsAchieved)
        {
            DetailButton.onClick.RemoveAllListeners();
            DetailButton.onClick.AddListener(() => MapMissionMenu.ShowMissionDetailOrSkip(data));
        }

        var apManager = ActionPointManager.Instance;
        // Matches are copied with ToArray before removal, because removing from the dictionary
        // while enumerating it would throw.
        KeyValuePair<int, RectTransform>[] m = RewardActionPoints.Where(ap => apManager.IsActionPointVanished(ap.Key)).ToArray();
        foreach (var ap in m)
        {   // 排他しなさそうだが仕方ないってことにしましょう
            UnityEngine.Object.Destroy(ap.Value.gameObject);
            RewardActionPoints.Remove(ap.Key);
        }
        // Remaining reward points are shown only for an achieved mission, the reverse of the
        // detail button's visibility.
        var visible = data.IsAchieved;
        foreach (var ap in RewardActionPoints.Values)
        {
            ap.gameObject.SetActive(visible);
        }
    }

    public override void SetActive(bool enable)
    {
        DetailButton.gameObject.SetActive(enable);
    }
}
