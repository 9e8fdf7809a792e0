/*
 * Runs the game's own web requests against an in-process server. The tests cover account creation,
 * friend search and follow, error rescodes, quests, message rewards, local save data, telemetry
 * and purchases. Each test gets a fresh server and an emptied request cache. Dispose stops the
 * server and restores the data directory variable, which some tests point at a temporary folder.
 * Run steps the engine until an observable ends and rethrows its error, and NewAccount repeats the
 * game's sign-up so that each test starts from its own guest.
 */
using System;
using System.Linq;
using System.Net;
using UniRx;
using UnityEngine;
using Web;
using WebServer;
using Xunit;
using WebOperator = Salient.Web.WebOperator;

/// <summary>
/// The game's requests against the stand-in web servers, run in-process on a free port; the game's key assets come
/// from the built-in bundles that the asset host fixture loads.
/// </summary>
[Collection("Engine")]
public class WebTests : IDisposable
{
    readonly StandInServer server_;
    /// <summary>
    /// Captured before any test changes it, so Dispose can put it back for the collection's other
    /// tests.
    /// </summary>
    readonly string dataDir_ = Environment.GetEnvironmentVariable("GAME_DATA_DIR");

    public WebTests()
    {
        server_ = TitleFlowTests.StartServer();
        WebOperator.ClearCache();
    }

    public void Dispose()
    {
        server_.Dispose();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir_);
    }

    static T Run<T>(IObservable<T> source)
    {
        T value = default(T);
        Exception error = null;
        var done = false;
        // Requests advance with engine frames, so the loop is stepped until the source completes
        // or fails; the last value it emitted is returned.
        source.Subscribe(x => value = x, e => { error = e; done = true; }, () => done = true);
        Assert.True(EngineLoop.RunUntil(() => done));
        if (error != null)
        {
            // Rethrows with the original stack trace, so callers' Assert.Throws sees the server's
            // own exception type.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
        return value;
    }

    /// <summary>A new account as the game creates one: guest id, version check, account creation.</summary>
    /// <summary>A player's account made by the account and game servers' own requests (another guest than the device's).</summary>
    internal static string NewAccount(StandInServer server, string nickname)
    {
        var guestId = Run(WebOperator.RequestGuestId()).guest_id;
        // The version check answers with the game server's URL, and account creation is sent to
        // that URL, so this step has to come first.
        WebOperator.GameServerUrl = Run(WebOperator.Request<ResponseVersionCheck>(guestId, new RequestVersionCheck(), "-1", Application.version)).server_url;
        var created = Run(WebOperator.Request<ResponsePlayerAccountCreate>(guestId, new RequestPlayerAccountCreate { nickname = nickname, platform = Web.Utility.Platform() }));
        // The unique id comes back as text and must match the account that the server holds for
        // this guest.
        Assert.Equal(server.FindAccount(guestId).UniqueId, ulong.Parse(created.unique_id));
        return guestId;
    }

    [Fact]
    public void NewAccountIsCreated()
    {
        var guestId = NewAccount(server_, "Taro");
        Assert.Equal("Taro", server_.FindAccount(guestId).Nickname);
    }

    [Fact]
    public void FriendIsSearchedAndFollowed()
    {
        // A second account is made first so that the searching account has someone to find and
        // follow by unique id.
        var friend = server_.FindAccount(NewAccount(server_, "Jiro"));
        var guestId = NewAccount(server_, "Taro");
        var found = Run(WebOperator.Request<ResponseFriendSearch>(guestId, new RequestFriendSearch { target_unique_id = friend.UniqueId }));
        Assert.Equal("Jiro", found.nickname);
        Assert.False(found.is_following);

        Run(WebOperator.Request<ResponseFiendFollow>(guestId, new RequestFiendFollow { target_unique_id = friend.UniqueId }));
        // Single also checks that the follow list holds exactly one account after the follow.
        var follows = Run(WebOperator.Request<ResponseFriendGetFollowList>(guestId, new RequestFriendGetFollowList { user_per_page = 10 }));
        Assert.Equal(friend.UniqueId, follows.friends.Single().unique_id);
    }

    [Fact]
    public void ErrorAnswerCarriesItsRescodeIntoTheErrorFlow()
    {
        var guestId = NewAccount(server_, "Taro");
        var start = new RequestQuestStart { quest_id = 101, yaorozu_party_id = 1 };
        // The first start succeeds with a 32-character password. Sending the same start again
        // while that quest is in play is refused.
        Assert.Equal(32, Run(WebOperator.Request<ResponseQuestStart>(guestId, start)).password.Length);

        var refused = Assert.Throws<GameServerException>(() => Run(WebOperator.Request<ResponseQuestStart>(guestId, start)));
        Assert.Equal(HttpStatusCode.BadRequest, refused.HttpStatusCode);
        // The rescode in the body, not the HTTP status alone, picks the error flow; this one maps
        // to Interrupt.
        Assert.Equal((int)Rescode.Code.QuestStartInPlayQuestExists, refused.ContentsRescode);
        Assert.Equal(QuestWebOperatorErrorFollow.Interrupt, Rescode.Rescode2ErrorFlow(refused.ContentsRescode));
    }

    [Fact]
    public void QuestStartsAndFinishes()
    {
        var guestId = NewAccount(server_, "Taro");
        var start = Run(WebOperator.Request<ResponseQuestStart>(guestId, new RequestQuestStart { quest_id = 1001, yaorozu_party_id = 1 }));
        Assert.Equal(32, start.password.Length);

        var success = Run(WebOperator.Request<ResponseQuestSuccess>(guestId, new RequestQuestSuccess { quest_id = 1001, mission_ids = new int[0] }));
        Assert.Equal(500, success.got_zenny);
        // After success the account's current quest id is back at 0.
        Assert.Equal(0, server_.FindAccount(guestId).QuestId);
    }

    [Fact]
    public void MessageRewardIsReceivedOnce()
    {
        var guestId = NewAccount(server_, "Taro");
        // Single picks the one message that carries a reward and fails if there is none or there
        // are several.
        var message = Run(WebOperator.Request<ResponseMessageBoxGetViewableMessageList>(guestId, new RequestMessageBoxGetViewableMessageList())).message_list.Single(x => x.has_reward);
        // Points the UserIdentifier singleton at this account before the game-side receive runs.
        Singleton<UserIdentifier.Body>.Instance.guestId_ = guestId;
        var before = LoadUserData.User.Player.FreeSpiritBall;

        // ReceiveReward is a coroutine; wrapped as an observable, Run can step the engine until it
        // ends.
        Run(Observable.FromCoroutine(() => MenuInbox.ReceiveReward(message)));
        Assert.Equal(1, message.is_reward_received);
        // The message's single reward item raises the free ball count by its item number.
        Assert.Equal(before + message.reward.Single().item_num, LoadUserData.User.Player.FreeSpiritBall);

        var request = new RequestMessageBoxReceiveMessageReward { message_id = message.id };

        // Asking for the same message reward again, directly through WebOperator, is refused with
        // an invalid-parameter rescode.
        var again = Assert.Throws<GameServerException>(() => Run(WebOperator.Request<ResponseMessageBoxReceiveMessageReward>(guestId, request)));
        Assert.Equal((int)Rescode.Code.MessageBoxReceiveRewardInvalidParameter, again.ContentsRescode);
    }

    [Fact]
    public void SaveDataIsDownloadedAndKeptLocallyUnderItsSecret()
    {
        // A temporary data directory keeps this save file apart from others' files; Dispose
        // restores the variable.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Directory.CreateTempSubdirectory().FullName);
        var guestId = NewAccount(server_, "Hanako");
        var download = Run(WebOperator.Request<ResponseSaveDataDownload>(guestId, new RequestSaveDataDownload()));
        Assert.Equal(32, download.secret.Length);
        var body = new LocalSaveData.Body();
        // The body loads under the downloaded 32-character secret before the nickname is stored in
        // it.
        Run(Observable.FromCoroutine(() => body.Load(null, download.secret)));
        body.tutorialPlayerName_ = download.player_info.nickname;
        Run(Observable.FromCoroutine(() => Save(body)));

        var file = System.IO.File.ReadAllBytes(SaveLoadUtility.GetFilePath<LocalSaveData.Body>());
        // The nickname's UTF-8 text does not appear in the file, yet reading back under the same
        // secret succeeds and restores it.
        Assert.DoesNotContain("Hanako", System.Text.Encoding.UTF8.GetString(file));
        var readBack = new LocalSaveData.Body();
        var result = new SaveLoadResult();
        Run(Observable.FromCoroutine(() => readBack.Load(result, download.secret)));
        Assert.True(result.IsSucceed);
        Assert.Equal("Hanako", readBack.tutorialPlayerName_);
    }

    /// <summary>
    /// Wraps Save in an iterator so that Observable.FromCoroutine can run it the same way as the
    /// loads.
    /// </summary>
    static System.Collections.IEnumerator Save(LocalSaveData.Body body)
    {
        yield return body.Save();
    }

    [Fact]
    public void TelemetryRecordLandsInItsTableFile()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Directory.CreateTempSubdirectory().FullName);
        var guestId = NewAccount(server_, "Taro");
        // The record's partition key begins with this unique id and an underscore, as the
        // assertion below checks.
        Singleton<UserIdentifier.Body>.Instance.uniqueId_ = server_.FindAccount(guestId).UniqueId.ToString();
        var table = Amazon.DynamoDBv2.AmazonDynamoDBClient.TablePath("starling-telemetry");

        // The DynamoDB component is created before sending and destroyed at the end, with one
        // frame stepped so that Unity carries out the deferred destroy.
        var dynamoDB = DynamoDB.Create();
        Telemetry.CreateAccountRecord.Send();
        Assert.True(EngineLoop.RunUntil(() => System.IO.File.Exists(table)));
        // Two more frames pass before reading, and the table file must still hold exactly one
        // record line.
        EngineLoop.RunFrames(2);

        var line = System.IO.File.ReadAllLines(table).Single();
        Assert.Contains("\"partitionkey\":\"" + server_.FindAccount(guestId).UniqueId + "_", line);
        Assert.Contains(SystemInfo.deviceUniqueIdentifier, line);
        UnityEngine.Object.Destroy(dynamoDB.gameObject);
        EngineLoop.Step();
    }

    [Fact]
    public void PurchaseAttemptEndsUnpaid()
    {
        var guestId = NewAccount(server_, "Taro");
        // Registers the product with the server before billing is created from the shipped product
        // list.
        server_.Products.Add("spirit_ball_1");
        var billing = Run(InAppBilling.Create(guestId, PurchasingMasterDataBundle.GetInAppBillingProducts()));

        // Without a birthday the server refuses the purchase with its own rescode. Once a birthday
        // is registered, the purchase fails with PurchasingUnavailable instead, and the account's
        // paid balls stay at 0.
        var noBirthday = Assert.Throws<GameServerException>(() => Run(billing.Buy("spirit_ball_1")));
        Assert.Equal((int)Rescode.Code.EnsurePurchasableBirthDayNotExist, noBirthday.ContentsRescode);

        Run(WebOperator.Request<ResponseShopRegisterBirthday>(guestId, new RequestShopRegisterBirthday { year = 1990, month = 4 }));
        var unpaid = Assert.Throws<InAppBillingPurchaceException>(() => Run(billing.Buy("spirit_ball_1")));
        Assert.Equal(UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable, unpaid.Reason);
        Assert.Equal(0, (int)server_.FindAccount(guestId).PlayerInfo["value_spirit_ball"]);
    }
}
