/*
 * Uses a map item the way a player would and checks its effect and its cost. The account's save is
 * seeded with two of item 1 and reloaded, then a quest starts. The test taps through the footer's
 * item list and the lasting-effect dialog. It then checks the quest variable, the map's return to
 * Move, and the held count on both the account and the game data.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>
    /// The player picks map item 1 (a lasting effect: quest variable "Ofuda" + 1) in the item list opened from the footer's
    /// item menu and uses it: the server takes one of the two held, and the effect applies.
    /// </summary>
    [Fact]
    public void MapItemIsUsedFromTheItemListAndConsumedOnTheServer()
    {
        account_.Save["map_item"] = new JsonArray(new JsonObject { ["item_id"] = 1, ["item_num"] = 2, ["item_type"] = "MapItem" });
        // The save is edited before loading, so the loaded user data holds the two items when the
        // quest begins.
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        Begin(Sally());
        UntilMovable();

        MapItemMenu.Instance.OpenItemWindow();
        var plates = MapItemMenu.Instance.transform.Find("MapItemListDialog/MapAllItemListDialog/ContentSpace/PosItemListSelect/ItemListSelect/PosItemListScroll/ItemListScroll/scroll/Content");
        Assert.True(EngineLoop.RunUntil(() => plates.Cast<Transform>().Any(p => p.gameObject.activeSelf), 5f));
        // Single fails if more than one plate is active, so only the seeded item may be listed.
        var plate = plates.Cast<Transform>().Single(p => p.gameObject.activeSelf);
        Assert.Equal("2", plate.Find("Count").GetComponent<TMPro.TextMeshProUGUI>().text);
        plate.Find("PosGetItemIcon/ItemIcon").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        var dialog = MapItemMenu.Instance.transform.Find("MapPersistenceUseItemDialog/MapPersistenceItemDialog");
        Assert.True(EngineLoop.RunUntil(() => dialog.GetComponent<Animator>().IsState("Show"), 5f));
        Assert.Equal("導きの札", dialog.Find("ContentSpace/ItemInfoSpace/TextSpace/Name/TextName").GetComponent<TMPro.TextMeshProUGUI>().text);
        dialog.Find("Dialog/FooterSpace/BtnSpace/Apply/BtnApply").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        var game = MapBody.GetGameData();
        // Both conditions are awaited together, so the asserts below read the state after the use
        // has finished.
        Assert.True(EngineLoop.RunUntil(() => game.QuestVariable.GetValueOrDefault("Ofuda") == 1 && MapBody.GameState == MapGameState.Move, 10f));
        // Two held minus the one used leaves 1, both in the account's save and in the map's game
        // data.
        Assert.Equal(1, (int)account_.Save["map_item"][0]["item_num"]);
        Assert.Equal(1, game.GetMapItem(1).Num);
    }
}
