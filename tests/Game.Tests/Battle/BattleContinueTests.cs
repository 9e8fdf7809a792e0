/*
 * Plays a continuable quest battle on auto with a party at 1 HP until the continue dialog is in
 * use and every ally is dead. It then presses the dialog's apply button and checks three things:
 * the allies come back, the battle has not finished, and the continue cost is taken both on the
 * server account and in the loaded player data. Last, it leaves the account one ball short of the
 * cost and sends the continue request directly. That request must fail and leave the balance as it
 * was.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A lost battle of a quest in play that can be continued, started as BattleBodyStarter starts one.</summary>
[Collection("Engine")]
public class BattleContinueTests : BattleSceneTests
{
    public BattleContinueTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void ALossOffersTheContinueWhichSpendsBallsAndGoesOn()
    {
        using var server = TitleFlowTests.StartServer();
        var guestId = TitleFlowTests.CreateAccount("Taro").guestId_;
        var account = server.FindAccount(guestId);
        // The player data is loaded from the server before the quest starts, so that
        // LoadUserData.Player holds the balance compared after the continue.
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        AssetHostFixture.Run(new QuestWebOperator<Web.ResponseQuestStart>(new Web.RequestQuestStart { quest_id = 1001, yaorozu_party_id = 1 }));
        // Single throws unless the cost table has exactly one row of the Continue type.
        var cost = SpiritBallCostMasterDataBundle.Load().Single(x => x.type_ == MenuProperty.NeedSpiritBall.Continue).value_;
        BattleResult result = null;
        // Level 1 members with 1 HP each, so the enemy fells them; passing true makes the battle
        // continuable.
        BattleRunTests.Start(BattleRunTests.QuestBattle(true), BattleRunTests.Party(1, 1), r => result = r);
        var dialogs = new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
        // The allies fall; the continue is offered for the cost row's spirit balls, and taken.
        Assert.True(BattleRunTests.PlayAuto(() => dialogs.GetComponentInChildren<TopDialog>() != null && dialogs.GetComponentInChildren<TopDialog>().IsUse));
        Assert.All(Battle.GetRuler().GetAllies(BattleInfo.Team.Ally), ally => Assert.True(ally.IsDead));
        EngineLoop.RunFrames(10);
        dialogs.GetComponentsInChildren<Button>().First(x => x.name == "BtnApply").onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).All(ally => !ally.IsDead)));
        Assert.Null(result);
        // The expected value assumes a new account holds 50 free spirit balls; with a cost of 5
        // both balances would read 45.
        Assert.Equal(50 - cost, (int)account.PlayerInfo["free_spirit_ball"]);
        Assert.Equal(50 - cost, LoadUserData.Player.FreeSpiritBall);
        // Without the balls the server refuses it.
        account.PlayerInfo["free_spirit_ball"] = cost - 1;
        System.Exception refused = null;
        // Sent straight through WebOperator, with no dialog; only the error callback records
        // anything.
        Salient.Web.WebOperator.Request<Web.ResponseQuestBattleContinue>(guestId, new Web.RequestQuestBattleContinue(1001)).Subscribe(_ => { }, e => refused = e);
        Assert.True(EngineLoop.RunUntil(() => refused != null));
        Assert.Equal(cost - 1, (int)account.PlayerInfo["free_spirit_ball"]);
        Object.Destroy(dialogs.gameObject);
    }
}
