// The debug pages' row and value calls are [Conditional("TL_DEBUG")], as in the game's debug build.
#define TL_DEBUG
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class DebugPagesTests
{
    public DebugPagesTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    /// <summary>
    /// The optional child is made before AddComponent, so it is already present when the page sets
    /// up; one step then builds the rows.
    /// </summary>
    static T Open<T>(GameObject scene, string child = null) where T : Component
    {
        if (child != null)
        {
            new GameObject(child).transform.SetParent(scene.transform, false);
        }
        var page = scene.AddComponent<T>();
        EngineLoop.Step();
        return page;
    }

    static int Rows(Component page)
    {
        // Counts the children of the content of the first ScrollRect found under the page.
        return page.GetComponentInChildren<ScrollRect>().content.childCount;
    }

    [Fact]
    public void EveryDebugPageBuildsItsRowsFromTheShippedPrefabsAndARowChangesItsValue()
    {
        var scene = new GameObject("DebugPages");

        var battleOption = Open<BattleDebugOption>(new GameObject("BattleDebugOption"));
        var battleTable = battleOption.GetComponent<DebugScrollViewBase<BattleDebugOption.Option>>();
        Assert.Equal(4, Rows(battleOption));
        // Setting the dropdown's index to 3 makes VALUE report 2, so the value the row reports is
        // not its raw index.
        battleTable.GetColumnOrDefaultAs<DebugScrollViewColumnDropdown<int>>(BattleDebugOption.Option.EnemyItemDrop).Column.value = 3;
        var drop = 0;
        battleTable.VALUE(BattleDebugOption.Option.EnemyItemDrop, ref drop);
        Assert.Equal(2, drop);

        var area = Open<BattleDebugArea>(new GameObject("BattleDebugArea"), "InputFields");
        Assert.Equal(5, Rows(area));
        var zoom = area.GetComponentInChildren<DebugScrollViewBase<BattleDebugArea.Option>>().GetColumnOrDefaultAs<DebugScrollViewColumnSlider>(BattleDebugArea.Option.Zoom);
        zoom.Column.value = 16.5f;
        // The slider row's label shows its current value in brackets.
        Assert.Equal("ズーム(16.5)", zoom.Label);

        var mapOption = Open<MapDebugOption>(new GameObject("MapDebugOption"));
        Assert.Equal(7, Rows(mapOption));
        var mapTable = mapOption.GetComponent<DebugScrollViewBase<MapDebugOption.Option>>();
        mapTable.SET_VALUE(MapDebugOption.Option.LoadResult, MapLoadResult.Success);
        // SET_VALUE on an enum row also moves the dropdown's Value.
        Assert.Equal(MapLoadResult.Success, mapTable.GetColumnOrDefaultAs<DebugScrollViewColumnDropdown<MapLoadResult>>(MapDebugOption.Option.LoadResult).Value);

        var freeMission = Open<MapDebugFreeMission>(new GameObject("MapDebugFreeMission"));
        Assert.Equal(5, Rows(freeMission));
        Assert.Equal("No Mission", freeMission.GetComponent<DebugScrollView>().GetColumnOrDefault(4).Label);
        var notification = Open<MapDebugNotification>(new GameObject("MapDebugNotification"));
        Assert.True(Rows(notification) > 3);
        var userNo = notification.GetComponent<DebugScrollView>().GetColumnOrDefaultAs<DebugScrollViewColumnDropdown<int>>(1);
        userNo.Column.value = 3;
        // Here index 3 reads back as 3, unlike the battle option's dropdown.
        Assert.Equal(3, userNo.Value);

        // A field's setter writes the search option, which a reload reads back through its getter.
        var spawn = Open<MapDebugDynamicActionPointSpawn>(new GameObject("MapDebugDynamicActionPointSpawn"));
        Assert.Equal(11, Rows(spawn));
        var spawnTable = spawn.GetComponent<DebugScrollView>();
        var count = spawnTable.GetColumnOrDefaultAs<DebugScrollViewColumnField<int>>(1);
        // The text "7" has to parse to 7 for the reload to read it back.
        count.Column.text = "7";
        spawnTable.ReloadValue();
        Assert.Equal(7, count.Value);

        var questData = Open<MapDebugQuestGameData>(new GameObject("MapDebugQuestGameData"));
        Assert.Equal(10, Rows(questData));
        var zenny = questData.GetComponent<DebugScrollView>().GetColumnOrDefaultAs<DebugScrollViewColumnPlusMinusButton>(8);
        zenny.PlusButton.onClick.Invoke();
        // A single press of the plus button reads back 99999.
        Assert.Equal(99999, zenny.Value);

        var flgs = new GameObject("CommonDebugFlgs").AddComponent<CommonDebugFlgs>();
        // The header is parented under scene, so destroying scene at the end also removes the
        // header and the toggles page inside it.
        var header = DebugResourceLoader.LOAD_AND_INSTANTIATE_OR_NULL<DebugHeader>("_Common/TabGroup/TabGroup", scene.transform);
        EngineLoop.Step();
        CommonDebugFlgToggles.BIND(flgs, header);
        // Selecting tab 0 and stepping builds the toggles page; the lookup passes true so inactive
        // children are found as well.
        header.SelectTab(0);
        EngineLoop.Step();
        var toggles = header.GetComponentInChildren<CommonDebugFlgToggles>(true);
        Assert.Equal(100, Rows(toggles));
        Assert.Equal("フラグ", header.transform.Find("LayoutGroup").GetChild(0).GetComponentInChildren<Text>().text);
        toggles.GetComponent<DebugScrollView>().SET_VALUE(3, true);
        // Row 3 sets the static CommonDebugFlgs.Flg3.
        Assert.True(CommonDebugFlgs.Flg3);

        foreach (var page in new Component[] { battleOption, area, mapOption, freeMission, notification, spawn, questData, flgs })
        {
            Object.Destroy(page.gameObject);
        }
        Object.Destroy(scene);
        EngineLoop.Step();
    }
}
