using Xunit;

public partial class QuestFlowTests
{
    /// <summary>
    /// Character 10002's map ability (ABM0009, fees -20 %) in the party lowers the inn's fee: the inn asks for 80 zenny
    /// and the server takes 80.
    /// </summary>
    [Fact]
    public void PartysFeeAbilityLowersTheInnsFee()
    {
        MenuPlayer.Own(account_, 10002);
        account_.Save["yaorozu_party"][0]["yaorozu_id"] = 10002;
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        Begin(Sally());
        ScenarioSceneContent();
        UntilMovable();
        var zenny = (int)account_.PlayerInfo["zenny"];

        Assert.Contains(string.Format(MixedTextMasterData.GetValue("APInnInMsg"), 80), StayAtTheInn());
        Assert.Equal(zenny - 80, (int)account_.PlayerInfo["zenny"]);
    }
}
