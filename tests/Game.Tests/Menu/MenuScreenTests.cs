using System;
using System.Linq;
using System.Text.Json.Nodes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu screens, each opened by MenuManager.LoadStart from the home of the Menu scene, with the shipped views and
/// data, against the stand-in web server.
/// </summary>
[Collection("Engine")]
public class MenuScreenTests : MenuPlayer
{
    MenuManager manager_;

    public MenuScreenTests(AssetHostFixture host) : base(host)
    {
    }

    /// <summary>
    /// The player, past the first chapter and the tutorial, has their data loaded and the Menu scene started on the
    /// home.
    /// </summary>
    void StartHome()
    {
        Account.Save["player_first_chapter_done"] = true;
        Load();
        Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.Complete);
        // The title checks the player in for the day and the home's data before it loads the Menu scene.
        Run(new MenuLoginOperate().Execute());
        Run(MenuHomeInfoCheck.ProcCoroutine(LoadUserData.User.HomeInfoCheckParam));
        manager_ = StartMenu(MenuManager.Scene.Home);
        Assert.NotNull(manager_.transform.Find("Home"));
    }

    /// <summary>The screen that the home's button (under Home/SubBtn/LayoutItem) opens, at its root.</summary>
    Transform Open(string button, MenuManager.Scene scene, string root)
    {
        Open("Home/Home/SubBtn/LayoutItem/" + button, scene);
        return manager_.transform.Find(root);
    }

    /// <summary>The footer's back button.</summary>
    static void Back()
    {
        Tap("Footer/BtnFooterList/Layout/Back/BtnBack");
    }

    /// <summary>The player types the text and closes the keyboard.</summary>
    static void Type(TMP_InputField input, string text)
    {
        input.text = text;
        input.onEndEdit.Invoke(text);
    }

    /// <summary>Whether a text under the root shows the value.</summary>
    static bool Shows(Transform root, string value)
    {
        return root.GetComponentsInChildren<TextMeshProUGUI>().Any(x => x.text == value);
    }

    /// <summary>The object of that name under the root, wherever it stands.</summary>
    static Transform Named(Transform root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);
    }

    static string Text(Transform parent, string path)
    {
        return parent.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void OptionsChangeThePlayersNameAndRefuseAnEmptyOrProhibitedOne()
    {
        StartHome();
        var option = Open("Etc", MenuManager.Scene.Option, "OptionRoot");
        Tap("ListLayout/PlayerDetail/OptionPlate");
        Frames(10);
        var detail = option.Find("PlayerInfoRoot/PlayerDetail/List/Scroll View/Viewport/Layout");
        Assert.Equal("Taro", Text(detail, "PlayerNameSpace/PlayerName/PlayerNameGroup/PlayerName"));
        Tap("PlayerNameGroup/BtnChange");
        var dialog = option.Find("PlayerInfoRoot/PlayerNameChangeDialog");
        var input = dialog.Find("Dialog/ContentSpace/InputFieldMail").GetComponent<TMP_InputField>();
        var apply = dialog.Find("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<Button>();

        // The game's check leaves Apply off for an empty name.
        Type(input, string.Empty);
        Assert.False(apply.interactable);
        // A prohibited word goes to the game's dialog, which says so; the name stays.
        Type(input, "ばか");
        Tap("PlayerNameChangeDialog/Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
        Assert.Contains("その名前は使えません", Answer(true));
        Assert.Equal("Taro", input.text);
        Type(input, "Hanako");
        Assert.True(apply.interactable);
        Tap("PlayerNameChangeDialog/Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
        // The label changes once the server's answer has arrived (on the HTTP client's thread, in real time).
        Until(() => Text(detail, "PlayerNameSpace/PlayerName/PlayerNameGroup/PlayerName") == "Hanako");
        Assert.Equal("Hanako", Account.Nickname);
        Assert.Equal("Hanako", LoadUserData.Player.Name);
        NoExceptions();
    }

    [Fact]
    public void TheOptionsSettingsKeepTheVolumeAndTheCreditsOpen()
    {
        StartHome();
        var option = Open("Etc", MenuManager.Scene.Option, "OptionRoot");
        Tap("ListLayout/Config/OptionPlate");
        Frames(10);
        option.Find("ConfigRoot/Config/SoundSetting/ContentSpace/BGM/Slider").GetComponent<Slider>().value = 0.25f;
        Back();
        // The list is back once it shows again (until then the settings still hold the back button).
        Until(() => option.Find("ConfigRoot") == null && option.Find("Option").GetComponent<Animator>().IsState("Show"));
        Assert.Equal(0.25f, Singleton<MenuLocalDataUtility>.Instance.GetAudioVolume(MenuLocalDataUtility.Audio.BGM));
        // The credits open from the list and go back the same way.
        Tap("ListLayout/Credit/OptionPlate");
        Until(() => option.Find("CreditTitleRoot/CreditTitle") != null);
        Frames(5);
        Back();
        Until(() => option.Find("CreditTitleRoot") == null);
        NoExceptions();
    }

    [Fact]
    public void ChallengesListTheShippedOnesThePlayerSees()
    {
        StartHome();
        var challenge = Open("Challenge", MenuManager.Scene.Challenge, "ChallengeRoot");
        TurnOn("ChallengeBtnTag/TglNormal");
        // The day's login cleared the first (listed with those reached), which the second needed before it shows.
        Assert.True(Shows(challenge, "常連"));
        Assert.False(Shows(challenge, "はじめの一歩"));
        TurnOn("ChallengeBtnTag/TglDaily");
        Assert.True(Shows(challenge, "日課"));
        Assert.False(Shows(challenge, "常連"));
        // A cleared common one, in the list of those reached, opens its dialog with the clear icon alone.
        TurnOn("ChallengeBtnTag/TglNormal");
        TurnOn("Toggle00/Tgl");
        Until(() => Shows(challenge, "はじめの一歩"));
        Tap("Challenge1");
        var dialog = manager_.HeaderFooter.transform.Find("DialogChallengeAchievement/ContentSpace");
        Assert.True(dialog.Find("ClearIcon").gameObject.activeSelf);
        Assert.False(dialog.Find("SpecialIcon").gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void TheInboxReceivesTwoMessagesOnceEach()
    {
        Account.Messages.Add(new JsonObject
        {
            ["id"] = 2, ["type"] = "Present", ["title"] = "Zenny", ["context"] = string.Empty, ["has_reward"] = true,
            ["reward"] = new JsonArray(new JsonObject { ["item_type"] = "Zenny", ["item_id"] = 0, ["item_num"] = 500 }),
            ["is_reward_received"] = 0, ["created_at"] = "2026-12-01 00:00:00",
        });
        StartHome();
        Open("Present", MenuManager.Scene.Inbox, "InboxRoot");
        Tap("ListLayout/InboxPlate1");
        Tap("ListLayout/InboxPlate2");
        // Each message's dialog opens once its rewards are in the player's data (the server marks a message received
        // before its answer reaches the game); the first is answered, then the second.
        Answer(true);
        Answer(true);
        Assert.All(Account.Messages, x => Assert.Equal(1, (int)x["is_reward_received"]));
        Assert.Equal(60, LoadUserData.Player.FreeSpiritBall);
        Assert.Equal(1500, LoadUserData.Player.Zenny);
        // A received message hands out nothing again: its dialog opens with no request.
        Tap("ListLayout/InboxPlate1");
        Answer(true);
        Assert.Equal(60, (int)Account.PlayerInfo["free_spirit_ball"]);
        Assert.Equal(60, LoadUserData.Player.FreeSpiritBall);
        NoExceptions();
    }

    [Fact]
    public void FriendsAreSearchedFollowedAndListedButNotOneself()
    {
        // Two other players, each with a helper character.
        var me = Singleton<UserIdentifier.Body>.Instance;
        string guestId = me.guestId_, uniqueId = me.uniqueId_;
        var friends = Enumerable.Range(0, 2).Select(i => TitleFlowTests.CreateAccount("Friend" + i).uniqueId_).ToList();
        foreach (var friend in friends.Select(x => server_.FindAccount(ulong.Parse(x))))
        {
            Own(friend, 10001);
            friend.PlayerInfo["help_yaorozu_id"] = 10001;
        }
        me.guestId_ = guestId;
        me.uniqueId_ = uniqueId;
        Run(me.Save());
        StartHome();
        var root = Open("Friend", MenuManager.Scene.Friend, "FriendRoot");
        Tap("ListLayout/Search/OptionPlate");
        Frames(10);
        var search = root.Find("Search");
        var input = search.Find("InputField").GetComponent<TMP_InputField>();
        foreach (var friend in friends)
        {
            Type(input, friend);
            Tap("Search/Btn");
            Until(() => root.Find("FriendPlayer0").gameObject.activeSelf);
            Frames(5);
            Tap("FriendPlayer0/BtnFollow");
            Until(() => !root.Find("FriendPlayer0").gameObject.activeSelf);
            Answer(true);
        }
        Assert.Equal(friends, Account.Follows.Select(x => x.ToString()));
        // The game sends no search for the player's own id.
        Type(input, uniqueId);
        Tap("Search/Btn");
        Frames(10);
        Assert.False(root.Find("FriendPlayer0").gameObject.activeSelf);

        Back();
        Frames(10);
        Tap("ListLayout/Follow/OptionPlate");
        Until(() => Shows(root.Find("FriendList"), "Friend1"));
        Assert.True(Shows(root.Find("FriendList"), "Friend0"));
        NoExceptions();
    }

    [Fact]
    public void AfterAnUnfollowTheFollowListsNextPageShowsEachPlayerOnce()
    {
        // The player follows sixteen players, more than the first page's ten.
        for (int i = 0; i < 16; i++)
        {
            var friend = server_.FindAccount(WebTests.NewAccount(server_, "Follow" + i));
            Own(friend, 10001);
            friend.PlayerInfo["help_yaorozu_id"] = 10001;
            Account.Follows.Add(friend.UniqueId);
        }
        StartHome();
        var root = Open("Friend", MenuManager.Scene.Friend, "FriendRoot");
        Tap("ListLayout/Follow/OptionPlate");
        var list = root.Find("FriendList/List/Scroll View/Viewport/ListLayout");
        Until(() => Shows(list, "Follow9"));
        Tap("FriendPlayer0/BtnRelease");
        Answer(true);
        Frames(30);
        // The player scrolls to the list's end, so the next page loads.
        list.localPosition = new Vector3(0, 10000, 0);
        Until(() => Shows(list, "Follow15"));
        Frames(30);
        var names = Enumerable.Range(0, 10).Select(i => list.Find("FriendPlayer" + i)).Where(x => x.gameObject.activeSelf).Select(x => Text(x, "Name/Text"));
        Assert.Equal(Enumerable.Range(6, 10).Select(i => "Follow" + i), names);
        NoExceptions();
    }

    [Fact]
    public void AnEventShowsItsDetailBonusAndRewards()
    {
        GpsDevice.SetFix(35.6909f, 139.7003f, 10f);
        // The event's bonus character is owned.
        Own(Account, 10001);
        StartHome();
        Tap("Home/Home/MainBtn/BtnEvent");
        Open("Home/EventMenu/EventBtn/BtnNew", MenuManager.Scene.EventSelect);
        var root = manager_.transform.Find("EventRoot");
        // The shipped event in its dates heads the list; its detail is the event's top.
        var list = root.Find("EventList/Scroll/ScrollView/Viewport/List");
        Until(() => list.Find("PlateEventInfo1") != null);
        var plate = list.Find("PlateEventInfo1");
        Assert.True(plate.gameObject.activeSelf);
        Tap("PlateEventInfo1/Btn");
        Until(() => Text(root, "EventTop/NextRewardVal") != string.Empty);
        Assert.Equal("100", Text(root, "EventTop/NextRewardVal"));
        Assert.Equal("1000", Text(root, "EventTop/PosNextReward/PlateEventReward1/ZennyVal"));

        // The event's bonus: the shipped character's share of the points.
        var bonus = manager_.HeaderFooter.transform.Find("EventBonusDialog");
        Tap("EventTop/BtnBonus");
        Until(() => Text(bonus, "ContentSpace/PointVal") == "20");
        Frames(5);
        Tap("EventBonusDialog/Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
        Frames(5);
        Assert.Equal("20", Text(bonus, "ContentSpace/IconYaoyorozu/Yaoyorozu00/PointVal"));
        Assert.False(bonus.Find("ContentSpace/IconYaoyorozu/Yaoyorozu01").gameObject.activeSelf);

        var rewards = root.Find("EventReward/Scroll/ScrollView/Viewport/List");
        Tap("EventTop/BtnReward");
        Until(() => rewards.Find("PlateEventReward2") != null);
        Assert.True(rewards.Find("PlateEventReward1").gameObject.activeSelf);
        Assert.True(rewards.Find("PlateEventReward2").gameObject.activeSelf);
        Assert.Equal("300", Text(rewards, "PlateEventReward2/PointVal"));
        NoExceptions();
    }

    [Fact]
    public void NoticesListTheOperatorsAndOpenOne()
    {
        StartHome();
        var notice = Open("Notice", MenuManager.Scene.Notice, "NoticeRoot");
        var plate = Named(notice, "NoticePlate1");
        Assert.Equal("Welcome", Text(plate, "Normal/Plate/TextTitle"));
        Tap("NoticePlate1");
        Frames(5);
        var dialog = manager_.HeaderFooter.transform.Find("InformationDetail");
        Assert.Equal("Welcome", Text(dialog, "Dialog/HeaderSpace/TitleName/TextTitle"));
        Assert.Equal("Welcome to the game.", Text(dialog, "ContentSpace/ScrollView/Viewport/Layout/ContentText"));
        // Its banner (the notice's banner_filename) shows.
        Assert.True(dialog.Find("ContentSpace/ScrollView/Viewport/Layout/ImageBanner").gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void TheHomeShowsThePlayersDataAndTheDaysLoginBonus()
    {
        // The player last came two days ago.
        Account.PlayerInfo["latest_login_time"] = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd HH:mm:ss");
        StartHome();
        var home = manager_.transform.Find("Home");
        // The present not yet opened on its button, the event in its dates on the banner.
        Until(() => Text(home, "Home/SubBtn/LayoutItem/Present/Normal/NumberBadge/Text") == "1");
        Assert.NotNull(home.Find("Home/PosBanner/NormalBanner0"));
        // The day changes at the setting's hour; before it the player has no new day yet.
        if (DateTime.Now < manager_.SettingData.GetDateUpdatedTime())
        {
            return;
        }
        // The bonus calendar, then today's reward, each closed by a tap; the calendar waits 2 s (real time) before
        // showing the reward.
        var frame = manager_.HeaderFooter.transform;
        string day = null;
        Until(() => frame.Find("DialogLoginCalendar") != null);
        for (var i = 0; i < 300 && frame.Find("DialogLoginCalendar") != null; i++)
        {
            day = frame.Find("DialogLoginBonusItem") == null ? day : Text(frame, "DialogLoginBonusItem/HeaderSpace/TitleName/TextSpace/Counts");
            Input.Tap();
            Frames(3);
            System.Threading.Thread.Sleep(20);
        }
        Assert.Null(frame.Find("DialogLoginCalendar"));
        Assert.Equal("1", day);
        Assert.Equal(1, LoadUserData.User.LoginBonus.CurrentDayNum);
        NoExceptions();
    }

    [Fact]
    public void ThePictureBookListsTheCharactersAndMarksThoseOwned()
    {
        Own(Account, 10001);
        StartHome();
        Tap("Home/Home/MainBtn/BtnBattleStage");
        Open("Home/GraceMenu/GraceBtn/BtnPictureBook", MenuManager.Scene.PictureBook);
        var root = manager_.transform.Find("PictureBookRoot");
        Until(() => Named(root, "PictureBookChara10002") != null);
        Assert.True(Named(root, "PictureBookChara10001").Find("Mark").gameObject.activeSelf);
        Assert.False(Named(root, "PictureBookChara10002").Find("Mark").gameObject.activeSelf);
        Assert.Equal("3", Text(root, "GracePictureBook/CollectionRate/NumberRight"));
        NoExceptions();
    }

    [Fact]
    public void ThePictureBooksGraceMatchingStampsAPairingOnTheServer()
    {
        // The shipped matching 1 pairs 10001 and 10002, whose graces come at likability 100.
        foreach (var id in new[] { 10001, 10002 })
        {
            Own(Account, id);
            Account.Save["yaorozu_likability"].AsArray().Add(new JsonObject { ["yaorozu_master_id"] = id, ["value"] = 100 });
        }
        StartHome();
        Tap("Home/Home/MainBtn/BtnBattleStage");
        Open("Home/GraceMenu/GraceBtn/BtnCompound", MenuManager.Scene.PictureBook);
        var root = manager_.transform.Find("PictureBookRoot");
        Until(() => Named(root, "GraceMatchingGroup1") != null);
        Frames(30);
        Assert.Equal("焔丸と水鏡", Text(Named(root, "GraceMatchingGroup1"), "CharaSpace/Title/TitleSpace/Text"));
        Assert.Equal("0", Text(root, "GraceUnit/CollectionRate/NumberLeft"));
        Tap("GraceMatchingGroup1/CharaSpace");
        Until(() => Text(root, "GraceUnit/CollectionRate/NumberLeft") == "1");
        Assert.Equal(new[] { 1 }, Account.Save["yaorozu_grace_matching_ids"].AsArray().Select(x => (int)x));
        // The achievements list the stamped matching's effect.
        Tap("GraceUnit/ResultBtn");
        Until(() => Named(root, "GraceEffectObject") != null);
        Assert.Equal("与ダメージ +10%", Named(root, "GraceEffectObject").GetComponent<TextMeshProUGUI>().text);
        // Its apply button (the cancel's slot is hidden) closes it.
        Tap("LayoutItem/BtnApply");
        Until(() => Named(root, "GraceEffectObject") == null);
        Load();
        Assert.True(GraceMatchingBundle.Data(1).IsMatching);
        NoExceptions();
    }

    [Fact]
    public void AMultiplayerSortieReachesTheLobbyAndItsRoom()
    {
        var rooms = new RoomServer(0);
        Environment.SetEnvironmentVariable("GAME_ROOM_SERVER_PORT", rooms.Port.ToString());
        try
        {
            // A full party (the sortie takes none with an empty place), whose first member the room's member list shows
            // as the player's; another player lends a helper.
            foreach (var place in Account.Save["yaorozu_party"].AsArray().Take(3))
            {
                Own(Account, 10000 + (int)place["yaorozu_num"]);
                place["yaorozu_id"] = 10000 + (int)place["yaorozu_num"];
            }
            LendAHelper();
            Load();
            GpsDevice.SetFix(35.6909f, 139.7003f, 10f);
            server_.Quests.Add(2001);
            StartHome();
            // The home's adventure menu opens the multi quest select, whose free map plate (the shipped quests hold no
            // multi quest) opens the free map select as host; with the strongest helper the host's decision joins the
            // lobby and makes a room.
            Tap("Home/Home/MainBtn/BtnQuest");
            Open("Home/AdventureMenu/AdventureBtn/BtnMulti", MenuManager.Scene.MultiQuestSelect);
            Open("QuestMultiScroll/Scroll/QuestStoryEventScroll/scroll/Viewport/QuestList/plate0/Plate", MenuManager.Scene.FreeMapSelect);
            Tap("BattleHelp/ScrollView/Viewport/BtnStrongestHelper");
            Frames(60);
            Tap("FreeMapBefore/Base/BtnMultiDecision/Btn");
            // The room lists the player once the host (the player) has their register message back.
            Func<Transform> room = () => manager_.transform.Find("MultiPlayRoot/BattleMultiBefore/Bace");
            Until(() =>
            {
                rooms.Update();
                return room() != null && Shows(room(), "Taro");
            });
            Assert.Equal(MenuManager.Scene.MultiPlay, manager_.CurrentScene);
            Assert.Equal(AlneTec.NormerelNetwork.room.name, Text(room(), "PartyContent/RoomID/TextRoomID"));
            Assert.True(room().Find("Btn/BtnSally").gameObject.activeSelf);
            // The player leaves the room and the lobby by the back button, back to the multi quest select.
            Back();
            Answer(true);
            Until(() =>
            {
                rooms.Update();
                return manager_.CurrentScene == MenuManager.Scene.MultiQuestSelect;
            });
            NoExceptions();
        }
        finally
        {
            AlneTec.NormerelNetwork.DisconnectServer();
            rooms.Stop();
        }
    }

    /// <summary>
    /// A guest at the multi quest select types into the room search a code that no room in the lobby has: the search
    /// shows its titled refusal with the code; after it, the search answers a second code the same way, and the back
    /// button closes the search.
    /// </summary>
    [Fact]
    public void AWrongRoomCodeIsRefusedWithItsCodeAndTheSearchAnswersAgain()
    {
        var rooms = new RoomServer(0);
        Environment.SetEnvironmentVariable("GAME_ROOM_SERVER_PORT", rooms.Port.ToString());
        try
        {
            GpsDevice.SetFix(35.6909f, 139.7003f, 10f);
            server_.Quests.Add(2001);
            StartHome();
            Tap("Home/Home/MainBtn/BtnQuest");
            Open("Home/AdventureMenu/AdventureBtn/BtnMulti", MenuManager.Scene.MultiQuestSelect);
            Tap("Guest/BtnMulti");
            Transform search = Named(manager_.transform, "MultiRoomSearch");
            foreach (string code in new[] { "12345", "678" })
            {
                Type(search.Find("InputField").GetComponent<TMP_InputField>(), code);
                Tap("MultiRoomSearch/Btn");
                Until(() =>
                {
                    rooms.Update();
                    return TopDialogManager.Instance.GetComponentsInChildren<TopDialog>().Any(x => x.IsUse);
                });
                string[] texts = Answer(true);
                Assert.Contains(MixedTextMasterData.GetValue("MenuMultiRoomSearchErrorTitle"), texts);
                Assert.Contains(string.Format(MixedTextMasterData.GetValue("MenuMultiRoomSearchError"), code), texts);
            }
            Back();
            Assert.True(search.GetComponent<Animator>().IsState("Hide"));
            NoExceptions();
        }
        finally
        {
            AlneTec.NormerelNetwork.DisconnectServer();
            rooms.Stop();
        }
    }
}
