/*
 * Mission list for a single quest. Awake records the layout's starting window and scroll view
 * heights as maxima and creates two storages that spawn MissionTask rows under the main and free
 * sections. Setup, called from the base WaitForOpen2Close, refills both sections from the current
 * missions and hides a section that has none. One frame later it shrinks the scroll view to the
 * list's height and shrinks the window by the same amount. All lookups go through cached finders
 * rooted at the "MapMissionWindow" child.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using starling;

public class MapMissionWindow : MapMissionWindowBase
{
    private CachedTransformFinder cachedWindow_ =
        new CachedTransformFinder("MapMissionWindow");
    private CachedComponentFinder<RectTransform> cachedListLayout_ = new CachedComponentFinder<RectTransform>(
        "List/Scroll/Viewport/ListLayout/");
    private CachedComponentFinder<TextMeshProUGUI> cachedClearMission_ = new CachedComponentFinder<TextMeshProUGUI>(
        "QuestConditions/TextQuestConditionsInfo");
    private CachedTransformFinder mainMissionSpaceParent_ = new CachedTransformFinder(
        "MainMissionSpace");
    private CachedTransformFinder freeMissionSpaceParent_ = new CachedTransformFinder(
        "FreeMissionSpace");
    private CachedObject<Transform> columnPrefab_ = new CachedObject<Transform>(
        "Mission/Parts/MissionTask", ResourceLoader.DataFolder.MapUI);
    private CachedComponentFinder<RectTransform> windowRect_ = new CachedComponentFinder<RectTransform>(string.Empty);
    private CachedComponentFinder<RectTransform> scrollViewRect_ = new CachedComponentFinder<RectTransform>(
        "List/Scroll");

    protected override Transform CachedWindow
    {
        get
        {
            return cachedWindow_.I(transform);
        }
    }

    private RectTransform CachedListLayout
    {
        get
        {
            return cachedListLayout_.GetComponent(CachedWindow);
        }
    }

    protected override TextMeshProUGUI CachedClearMission
    {
        get
        {
            // The clear-mission text is searched under the list layout, not directly under the
            // window.
            return cachedClearMission_.GetComponent(CachedListLayout);
        }
    }

    private Transform MainMissionSpaceParent
    {
        get
        {
            return mainMissionSpaceParent_.I(CachedListLayout);
        }
    }

    private Transform FreeMissionSpaceParent
    {
        get
        {
            return freeMissionSpaceParent_.I(CachedListLayout);
        }
    }

    private ActivatableStorage<MapMissionLayoutColumn> FreeMissionStorage { get; set; }
    private ActivatableStorage<MapMissionLayoutColumn> MainMissionStorage { get; set; }
    private RectTransform WindowRect
    {
        get
        {
            return windowRect_.GetComponent(CachedWindow);
        }
    }

    private RectTransform ScrollViewRect
    {
        get
        {
            return scrollViewRect_.GetComponent(CachedWindow);
        }
    }

    private float MaxWindowHeight { get; set; }
    private float MaxScrollViewHeight { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // These starting sizes are upper bounds; LateSetHeight shrinks the window and scroll view
        // but never grows them past these.
        MaxWindowHeight = WindowRect.sizeDelta.y;
        MaxScrollViewHeight = ScrollViewRect.sizeDelta.y;
        FreeMissionStorage = new ActivatableStorage<MapMissionLayoutColumn>(
            () => new MapMissionLayoutColumn(columnPrefab_.Instantiate(FreeMissionSpaceParent, false, true)), -1);
        MainMissionStorage = new ActivatableStorage<MapMissionLayoutColumn>(
            () => new MapMissionLayoutColumn(columnPrefab_.Instantiate(MainMissionSpaceParent, false, true)), -1);
    }

    private void SetFreeMissions(
        System.Collections.Generic.IEnumerable<MissionData> freeMissions,
        QuestGameData game)
    {
        // A section with no missions is hidden and its storage is left untouched.
        FreeMissionSpaceParent.gameObject.SetActive(freeMissions.Any());
        if (freeMissions.Any())
        {
            SetMissions(FreeMissionStorage, freeMissions, game);
        }
    }

    private void SetMainMissions(
        System.Collections.Generic.IEnumerable<MissionData> missions,
        QuestGameData game)
    {
        MainMissionSpaceParent.gameObject.SetActive(missions.Any());
        if (missions.Any())
        {
            SetMissions(MainMissionStorage, missions, game);
        }
    }

    private void SetMissions(
        ActivatableStorage<MapMissionLayoutColumn> storage,
        System.Collections.Generic.IEnumerable<MissionData> missions,
        QuestGameData game)
    {
        // Rows from an earlier opening are recalled before spawning, then one row is spawned and
        // set up per mission, in enumeration order.
        storage.RecallAll();
        foreach (var m in missions)
        {
            var m0 = storage.Spawn();
            m0.Setup(m, game);
        }
    }

    protected override void Setup(QuestGameData game)
    {
        // Main missions are filled before free missions, and the height adjustment is deferred
        // until both sections are populated.
        SetMainMissions(game.Missions.CurrentMainMissions, game);
        SetFreeMissions(game.Missions.CurrentFreeMissions, game);
        StartCoroutine(LateSetHeight());
    }

    private IEnumerator LateSetHeight()
    {
        // Waiting a frame lets the layout update the list's size to include the rows that were
        // just spawned.
        yield return null;
        // Example: with a maximum scroll height of 600, a maximum window height of 800 and a list
        // 400 high, the scroll view becomes 400 and the window 800 - (600 - 400) = 600; a list 900
        // high keeps 600 and 800.
        ScrollViewRect.sizeDelta = ScrollViewRect.sizeDelta.PutY(Mathf.Min(CachedListLayout.sizeDelta.y, MaxScrollViewHeight));
        WindowRect.sizeDelta = WindowRect.sizeDelta.PutY(MaxWindowHeight - (MaxScrollViewHeight - ScrollViewRect.sizeDelta.y));
    }
}
