using System;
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
    readonly StandInServer server_ = new StandInServer(StandInServer.FreePort(), "none");

    public WebTests()
    {
        server_.Start();
        var param = WebParam.Get();
        param.gameServerBaseURL_ = server_.GameUrl;
        param.bralavexBaseURL_ = server_.AccountUrl;
        WebOperator.SetDefault();
        WebOperator.ClearCache();
    }

    public void Dispose()
    {
        server_.Dispose();
    }

    static T Run<T>(IObservable<T> source)
    {
        T value = default(T);
        Exception error = null;
        var done = false;
        source.Subscribe(x => value = x, e => { error = e; done = true; }, () => done = true);
        Assert.True(EngineLoop.RunUntil(() => done));
        if (error != null)
        {
            throw error;
        }
        return value;
    }

    /// <summary>A new account as the game creates one: guest id, version check, account creation.</summary>
    string NewAccount(string nickname)
    {
        var guestId = Run(WebOperator.RequestGuestId()).guest_id;
        WebOperator.GameServerUrl = Run(WebOperator.Request<ResponseVersionCheck>(guestId, new RequestVersionCheck(), "-1", Application.version)).server_url;
        var created = Run(WebOperator.Request<ResponsePlayerAccountCreate>(guestId, new RequestPlayerAccountCreate { nickname = nickname, platform = Web.Utility.Platform() }));
        Assert.Equal(server_.FindAccount(guestId).UniqueId, ulong.Parse(created.unique_id));
        return guestId;
    }

    [Fact]
    public void NewAccountIsCreated()
    {
        var guestId = NewAccount("Taro");
        Assert.Equal("Taro", server_.FindAccount(guestId).Nickname);
    }

    [Fact]
    public void FriendIsSearchedByUniqueId()
    {
        var friend = server_.FindAccount(NewAccount("Jiro"));
        var guestId = NewAccount("Taro");
        var found = Run(WebOperator.Request<ResponseFriendSearch>(guestId, new RequestFriendSearch { target_unique_id = friend.UniqueId }));
        Assert.Equal("Jiro", found.nickname);
        Assert.False(found.is_following);
    }

    [Fact]
    public void ErrorAnswerCarriesItsRescodeIntoTheErrorFlow()
    {
        var guestId = NewAccount("Taro");
        var start = new RequestQuestStart { quest_id = 101, yaorozu_party_id = 1 };
        Assert.Equal(32, Run(WebOperator.Request<ResponseQuestStart>(guestId, start)).password.Length);

        var refused = Assert.Throws<GameServerException>(() => Run(WebOperator.Request<ResponseQuestStart>(guestId, start)));
        Assert.Equal(HttpStatusCode.BadRequest, refused.HttpStatusCode);
        Assert.Equal((int)Rescode.Code.QuestStartInPlayQuestExists, refused.ContentsRescode);
        Assert.Equal(QuestWebOperatorErrorFollow.Interrupt, Rescode.Rescode2ErrorFlow(refused.ContentsRescode));
    }
}
