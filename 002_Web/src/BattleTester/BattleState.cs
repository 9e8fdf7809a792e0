/*
 * Runs the battle. On entry it loads the battle scene in single mode, then starts the battle with
 * the data carried by the BattleStartEvent. When the battle reports its result, it processes a
 * BattleEndEvent holding the allies, which sends the machine back to the editor.
 */
using System.Collections;
using UniRx;
using UnityEngine.SceneManagement;
using Jallavik.AutoMaton.FrontEnd;

namespace BattleTester
{
    public class BattleState : State<Machine>
    {
        public override void onEntry(Jallavik.AutoMaton.IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
            Observable.FromCoroutine(Do).Subscribe(_ =>
            {
                // The cast relies on this state being entered only through BattleStartEvent, as
                // the machine's edges arrange; any other event type throws here.
                var be = (BattleStartEvent)evt;
                BattleBodyStarter.Start(be.GameData, be.PartyData, string.Empty, result =>
                {
                    machine.process(new BattleEndEvent(result.AllyDatas));
                });
            });
        }

        public override void onExit(Jallavik.AutoMaton.IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
        }

        IEnumerator Do()
        {
            BattleBodyStarter.LoadMode = LoadSceneMode.Single;
            yield return BattleBodyStarter.Load(FadeManager.FadeType.MAP_BATTLE_FADE_OUT);
        }
    }
}
