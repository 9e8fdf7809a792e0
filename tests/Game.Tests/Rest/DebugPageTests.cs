// The debug pages' row and value calls are [Conditional("TL_DEBUG")], as in the game's debug build.
#define TL_DEBUG
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class DebugPageTests
{
    public DebugPageTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void TheMenuPageBuildsItsRowsFromTheShippedPrefabsAndAToggleSetsWhatTheMenuReads()
    {
        var page = new GameObject("MenuDebug").AddComponent<MenuDebugCommon>();
        // One step lets the page build its rows.
        EngineLoop.Step();
        var view = page.GetComponent<DebugScrollView>();

        // Keys run from 0 to 4, matching the five rows counted under the content.
        Assert.True(view.HasKey(4) && !view.HasKey(5));
        Assert.Equal(5, page.GetComponentInChildren<ScrollRect>().content.childCount);
        Assert.Equal("タイトルへ", view.GetColumnOrDefaultAs<DebugScrollViewColumnButton>(0).Label);
        var sally = new GameObject("Sally").AddComponent<Button>();
        sally.interactable = false;
        // Turning row 2 on is what GET_IS_ENABLE_SINGLE_MULTI reads to make the button
        // interactable.
        view.SET_VALUE(2, true);
        MenuDebugCommon.GET_IS_ENABLE_SINGLE_MULTI(ref sally);
        Assert.True(sally.interactable);

        Object.Destroy(page.gameObject);
        Object.Destroy(sally.gameObject);
        // The step makes the destroys take effect before the next test.
        EngineLoop.Step();
    }
}
