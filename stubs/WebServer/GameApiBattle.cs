// Stand-in for the game's API server, the battle's answers (a continue after a loss): see GameApi.cs.
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        public const int ContinueBattleInvalidParameterQuestID = 10220501;
        public const int ContinueBattleQuestNotInInPlay = 10220502;
        public const int ContinueBattleOutofSpiritBall = 10220503;

        /// <summary>A continue of the quest in play after a loss, priced by the shipped SpiritBallCost's Continue row; free balls go
        /// first.</summary>
        JsonNode ContinueBattle(Account account, JsonObject request)
        {
            if (account.QuestId == 0) { throw Error(ContinueBattleQuestNotInInPlay); }
            if (account.QuestId != (int?)request["quest_id"]) { throw Error(ContinueBattleInvalidParameterQuestID); }
            var cost = server_.MasterData("SpiritBallCost/SpiritBallCost").First(x => (int)x["type_"] == 1);
            SpendSpiritBalls(account, (int)cost["value_"], false, ContinueBattleOutofSpiritBall);
            return new JsonObject();
        }
    }
}
