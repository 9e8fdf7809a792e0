/*
 * Entry behaviour for the battle tester: it creates the state machine once in Start and advances
 * it every frame in Update.
 */
using UnityEngine;
using Jallavik.AutoMaton.BackEnd;

public class BattleTesterStartUp : MonoBehaviour
{
	private StateMachine<BattleTester.Machine> machine_;

	void Start()
	{
        Debug.LogError("WEB_CONNECT_ENABLEをDefine Symbolに定義した状態でBattle Testerは許可されません");
        Application.Quit();
		DontDestroyObjects.LoadIfNotExits();
		machine_ = BattleTester.Machine.Create();
		machine_.start();
	}

	void Update()
	{
		machine_.update();
	}
}
