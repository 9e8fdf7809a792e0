/*
 * Shows the battle start-up editor. On entry it loads the editor scene while playing the fade-in
 * that matches the last requested fade-out. It then waits for the editor's next battle start and
 * sends a BattleStartEvent with the party, assist list and log flag. When the state is entered
 * from a battle, the returned allies replace the editor's party list.
 */
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine.SceneManagement;
using Jallavik.AutoMaton.FrontEnd;

namespace BattleTester
{
    public class StartUpEditorState : State<Machine>
    {
        public override void onEntry(Jallavik.AutoMaton.IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
            Observable.FromCoroutine(Do).Subscribe(_ =>
            {
                var editor = SingletonBehaviour<BattleStartUpEditor>.Instance;
                // FirstOrDefault takes only the next start, so each entry into this state produces
                // at most one BattleStartEvent.
                SingletonBehaviour<BattleStartUpEditor>.Instance.OnBattleStartObservable().FirstOrDefault().Subscribe(data =>
                {
                    var partyData = new BattlePartyMemberData(editor.PartyList, editor.AssistList);
                    machine.process(new BattleStartEvent(data, partyData, editor.IsDamageCalcLog));
                });
                var be = evt as BattleEndEvent;
                // On the initial entry the event is not a BattleEndEvent, so the editor's party
                // list is left unchanged.
                if (be != null)
                {
                    editor.UpdatePartyList = be.PartyList.Select(c => (BattleCharacterData)c).ToList();
                }
            });
        }

        public override void onExit(Jallavik.AutoMaton.IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
        }

        IEnumerator Do()
        {
            // The scene load starts before the fades so both run together, and it is awaited only
            // at the end.
            var async = SceneManager.LoadSceneAsync("BattleStartUpEditor");
            yield return Yatanokagami.SetAnimation(Yatanokagami.AnimationType.Hide);
            if (SingletonBehaviour<FadeManager>.IsValid)
            {
                // Each known fade-out gets its matching fade-in over 0.5 seconds; any other last
                // type, or a missing FadeManager, skips the fade.
                if (FadeManager.FadeType.HOME_FADE_OUT == SingletonBehaviour<FadeManager>.Instance.LastRequestType)
                {
                    yield return FadeManager.StartFade(FadeManager.FadeType.HOME_FADE_IN, 0.5f);
                }
                else if (FadeManager.FadeType.FADE_OUT == SingletonBehaviour<FadeManager>.Instance.LastRequestType)
                {
                    yield return FadeManager.StartFade(FadeManager.FadeType.FADE_IN, 0.5f);
                }
                else if (FadeManager.FadeType.MAP_BATTLE_END_FADE_OUT == SingletonBehaviour<FadeManager>.Instance.LastRequestType)
                {
                    yield return FadeManager.StartFade(FadeManager.FadeType.MAP_BATTLE_END_FADE_IN, 0.5f);
                }
            }
            yield return async;
        }
    }
}
