/*
 * A singleton whose Close starts an asynchronous unload of the DebugBattle scene.
 */
using UnityEngine;

public class DebugBattleDialogManager : SingletonBehaviour<DebugBattleDialogManager>
{
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync( "DebugBattle" );
	}
}
