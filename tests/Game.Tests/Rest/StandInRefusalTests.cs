using System;
using Salient.Web;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>What the stand-in web server refuses, asked as the game asks (WebOperator.Request).</summary>
[Collection("Engine")]
public class StandInRefusalTests : MenuPlayer
{
    public StandInRefusalTests(AssetHostFixture host) : base(host)
    {
    }

    /// <summary>The game's request; the exception it ends with, or null when it succeeds.</summary>
    Exception Send<R>(WebOperator.RequestMessage request)
    {
        Exception failed = null;
        var done = false;
        WebOperator.Request<R>(guestId_, request, "-1", Application.version).Subscribe(_ => { }, e => { failed = e; done = true; }, () => done = true);
        Assert.True(EngineLoop.RunUntil(() => done, 30f));
        return failed;
    }

    class UnknownPathRequest : WebOperator.RequestMessage
    {
        public override string Path { get { return "no-such/path"; } }
    }

    [Fact]
    public void AnUnknownPathIsRefused()
    {
        var refused = Assert.IsType<GameServerException>(Send<Web.ResponseSavedataSaveLocalData>(new UnknownPathRequest()));
        Assert.Equal(404, (int)refused.HttpStatusCode);
    }
}
