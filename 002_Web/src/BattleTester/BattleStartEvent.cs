/*
 * Defines the two events that drive the battle tester state machine. BattleStartEvent carries the
 * game data, the party and the damage-log flag from the editor into the battle state.
 * BattleEndEvent carries the ally data back so the editor can refresh its party list. Both keep
 * their values fixed after construction.
 */
using Jallavik.AutoMaton;

namespace BattleTester
{
    public class BattleStartEvent : IEvent
    {
        public BattleStartEvent(BattleGameData data, BattlePartyMemberData partyData, bool isBattleCalcLog)
        {
            GameData = data;
            PartyData = partyData;
            IsBattleCalcLog = isBattleCalcLog;
        }

        public BattleGameData GameData
        {
            get;
            private set;
        }

        public BattlePartyMemberData PartyData
        {
            get;
            private set;
        }

        public bool IsBattleCalcLog
        {
            get;
            private set;
        }
    }

    public class BattleEndEvent : IEvent
    {
        public BattleEndEvent(System.Collections.Generic.List<BattleYaorozuData> partyList)
        {
            PartyList = partyList;
        }

        public System.Collections.Generic.List<BattleYaorozuData> PartyList
        {
            get;
            private set;
        }
    }
}
