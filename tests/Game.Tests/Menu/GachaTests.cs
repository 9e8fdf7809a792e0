using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The gacha screen, opened by MenuManager.LoadStart from the Menu scene, against the stand-in servers and the shipped
/// gacha master data.
/// </summary>
[Collection("Engine")]
public class GachaTests : MenuPlayer
{
    public GachaTests(AssetHostFixture host) : base(host)
    {
        // A player past the tutorial (its first draw leads home), with 55 spirit balls and a new account's character (10003).
        Account.Add("free_spirit_ball", 5);
        Load();
        Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.Complete);
    }

    [Fact]
    public void TheGachaListOpensItsSingleAndTenDrawsSpendTheirPriceAndTooFewBallsAreRefused()
    {
        StartMenu(MenuManager.Scene.Yaorozu);
        Open(MenuManager.Scene.Gacha);
        // The gacha's banner (its bannerImageId_) shows.
        Assert.NotNull(MenuRoot.Instance.GetComponentsInChildren<UnityEngine.UI.Image>().First(x => x.name == "ImageBannar").sprite);

        Draw("BtnSolo");
        Assert.Equal(50, LoadUserData.Player.FreeSpiritBall);
        Assert.Equal(2, Account.Save["yaorozu"].AsArray().Sum(x => (int)x["stock"]));
        Draw("BtnTen");
        Assert.Equal(0, LoadUserData.Player.FreeSpiritBall);
        Assert.Equal(0, (int)Account.PlayerInfo["free_spirit_ball"]);
        Assert.Equal(12, Account.Save["yaorozu"].AsArray().Sum(x => (int)x["stock"]));
        Assert.Equal(Account.Save["yaorozu"].AsArray().Count, LoadUserData.User.YaorozuList.Count);

        // No balls left: the shortage dialog, and no draw.
        Tap("GachaBannar1/BtnGacha/BtnSolo");
        Answer(true);
        Assert.Equal(12, Account.Save["yaorozu"].AsArray().Sum(x => (int)x["stock"]));
        NoExceptions();
    }

    [Fact]
    public void ASingleDrawOfAnOwnedCharacterEndsItsRevealAndTheGachaDrawsAgain()
    {
        // The player owns both of the gacha's characters (10001, 10002): the logo's clip events bring the character in before a tap shows its stock.
        Own(Account, 10001);
        Own(Account, 10002);
        Load();
        StartMenu(MenuManager.Scene.Yaorozu);
        Open(MenuManager.Scene.Gacha);

        Draw("BtnSolo");
        Draw("BtnSolo");
        Assert.Equal(45, LoadUserData.Player.FreeSpiritBall);
        Assert.Equal(5, Account.Save["yaorozu"].AsArray().Sum(x => (int)x["stock"]));
        NoExceptions();
    }

    /// <summary>
    /// A draw's button and its confirmation; the performance's rope pulled (pointer events on its handle) till the
    /// aura rises, then taps through the reveal back to the list.
    /// </summary>
    internal static void Draw(string button)
    {
        Tap("GachaBannar1/BtnGacha/" + button);
        Answer(true);
        Until(() => MenuRoot.Instance.GetComponentInChildren<MenuTargetJointController>() != null);
        Frames(60);
        var rope = MenuRoot.Instance.GetComponentInChildren<MenuTargetJointController>();
        var pointer = new PointerEventData(null) { position = new Vector2(100f, 100f) };
        rope.OnPointerDown(pointer);
        // The aura charges while the rope moves (MenuSettingData's charge time, 1.25 s).
        for (int i = 0; i < 120; i++)
        {
            rope.OnDrag(pointer);
            Frames(1);
        }
        rope.OnPointerUp(pointer);
        // A new character's detail is closed with its back button.
        for (int i = 0; i < 300 && MenuRoot.Instance.transform.Find("MenuManager/GachaRoot/PaidPerformanceRoot") != null; i++)
        {
            Input.Tap(0);
            Frames(30);
            var back = MenuRoot.Instance.GetComponentsInChildren<MenuYaorozuDetail>().Select(x => x.transform.Find("YaorozuDetail/BtnBack")).FirstOrDefault(x => x != null);
            back?.GetComponent<ExButton>().onClick.Invoke();
        }
        Assert.Null(MenuRoot.Instance.transform.Find("MenuManager/GachaRoot/PaidPerformanceRoot"));
    }
}
