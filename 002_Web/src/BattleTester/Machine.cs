/*
 * Declares the battle tester's two-state cycle. It starts in StartUpEditorState, a
 * BattleStartEvent moves it to BattleState, and a BattleEndEvent moves it back, so the editor and
 * the battle alternate.
 */
using System;
using Jallavik.AutoMaton.FrontEnd;

namespace BattleTester
{
    public class Machine : StateMachine<Machine>
    {
        public override Type[] initial()
        {
            return Jallavik.TypeList.make<StartUpEditorState>();
        }

        public override Edge[] translation()
        {
            return new Edge[]
			{
                edge<StartUpEditorState, BattleStartEvent, BattleState>(),
                edge<BattleState, BattleEndEvent, StartUpEditorState>(),
			};
        }

        public static Jallavik.AutoMaton.BackEnd.StateMachine<Machine> Create()
        {
            return new Jallavik.AutoMaton.BackEnd.StateMachine<Machine>();
        }
    }
}
