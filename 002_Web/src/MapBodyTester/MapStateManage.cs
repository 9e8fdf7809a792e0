/*
 * Runs a two-state loop for testing the map body. The start-up state loads the editor scene,
 * fading in if the last fade was a home fade-out, then waits for the editor's first quest start
 * and raises MapStartEvent. The map state loads the map body in single-scene mode and starts it
 * with that quest's data. Its result raises MapEndEvent, which leads back to the start-up state.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jallavik.AutoMaton;
using Jallavik.AutoMaton.FrontEnd;
using Jallavik;
using UniRx;

namespace MapBodyTester
{
    public class MapStartEvent : IEvent
    {
        public MapStartEvent(QuestStartData data)
        {
            QuestData = data;
        }

        public QuestStartData QuestData { get; set; }
    }

    public class MapEndEvent : IEvent
    {
        public MapEndEvent(QuestResultData questResult)
        {
            QuestResult = questResult;
        }

        public QuestResultData QuestResult { get; private set; }
    }

    public class StartUpEditorState : State<Machine>
    {
        public override void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
            // IgnoreElements lets only the coroutine's completion through, so the editor singleton
            // is subscribed to only after its scene has loaded.
            Observable.FromCoroutine(Do)
                .IgnoreElements()
                .Subscribe(null, () =>
                {
                    SingletonBehaviour<MapStartUpEditor>.Instance.OnQuestStartObservable()
                    .FirstOrDefault()
                    .Subscribe(data =>
                    {
                        machine.process(new MapStartEvent(data));
                    });
                });
        }

        public override void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
        }

        IEnumerator Do()
        {
            AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MapStartUpEditor");
            if (SingletonBehaviour<FadeManager>.IsValid && SingletonBehaviour<FadeManager>.Instance.LastRequestType == FadeManager.FadeType.HOME_FADE_OUT)
            {
                // The scene keeps loading during the fade, and the wait on async that follows
                // finishes the load.
                yield return FadeManager.StartFade(FadeManager.FadeType.HOME_FADE_IN, 0.5f);
            }

            yield return async;
        }
    }

    public class MapState : State<Machine>
    {
        public override void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
            Observable.FromCoroutine(Do).Subscribe(_ =>
            {
                // The cast relies on the translation table: only MapStartEvent leads into this
                // state.
                var map = (MapStartEvent)evt;
                MapBodyStarter.Start(map.QuestData, result =>
                {
                    machine.process(new MapEndEvent(result));
                });
            });
        }

        public override void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Machine> machine)
        {
        }

        IEnumerator Do()
        {
            // Single mode unloads the editor scene when the map body loads.
            MapBodyStarter.LoadMode = UnityEngine.SceneManagement.LoadSceneMode.Single;

            yield return MapBodyStarter.Load();
        }
    }

    public class Machine : StateMachine<Machine>
    {
        public override Type[] initial()
        {
            return TypeList.make<StartUpEditorState>();
        }


        public override Edge[] translation()
        {
            // The edges form a cycle: editor to map on MapStartEvent, and map back to editor on
            // MapEndEvent.
            return new Edge[]
            {
                edge<StartUpEditorState,MapStartEvent,MapState>(),
                edge<MapState,MapEndEvent,StartUpEditorState>()
            };
        }

        public static Jallavik.AutoMaton.BackEnd.StateMachine<Machine> Create()
        {
            return new Jallavik.AutoMaton.BackEnd.StateMachine<Machine>();
        }
    }
}
