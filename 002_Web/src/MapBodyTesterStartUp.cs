/*
 * Creates the map tester's state machine on Start and drives it by calling update once per frame.
 */
using UnityEngine;
using Jallavik.AutoMaton;
using Jallavik.AutoMaton.BackEnd;
using MapBodyTester;

public class MapBodyTesterStartUp : MonoBehaviour
{
    StateMachine<MapBodyTester.Machine> machine_;
    void Start()
    {
        // In the Unity editor Application.Quit is ignored, so the set-up below still runs there.
        Application.Quit();
        Debug.LogError("WEB_CONNECT_ENABLEをDefine Symbolに定義した状態でMap Testerは許可されません");
        Application.Quit();

        DontDestroyObjects.LoadIfNotExits();

        machine_ = MapBodyTester.Machine.Create();
        machine_.start();
    }
    void Update()
    {
        machine_.update();
    }
}
