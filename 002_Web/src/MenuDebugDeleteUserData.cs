/*
 * Debug page that wipes user data and returns to the title screen. It also holds a static switch,
 * read through IsStartTutorial, for starting the tutorial when a new user is created.
 */
using UniRx;
using UnityEngine;

public class MenuDebugDeleteUserData : SingletonBehaviour<MenuDebugDeleteUserData>
{
	private static bool isStartTutorial_ = false;

	public static bool IsStartTutorial { get { return isStartTutorial_; } }

    /// <summary>
    /// 開始関数
    /// </summary>
    private void Start()
    {
		DebugScrollView scrv;

		scrv = DebugScrollView.Create(this.transform);

        scrv.ADD_BUTTON("ユーザーデータを削除", () =>
        {
			// Local saves are deleted first. In-memory copies are then cleared and the tutorial
			// and player-done state reset, and only after that does the title scene load.
			SaveLoadUtility.DeleteByLocalAll();
			// メモリ上のデータを初期化
			UserIdentifier.Body.Instance.Clear();
			LocalSaveData.Body.Instance.Clear();

			// NOTE: ユーザー初期値設定APIは無いので、ここで初期化する必要がある
			LocalSaveData.Body.Instance.menuTutorialRestorePoint_ = MenuProperty.TutorialRestorePoint.None;
			LoadUserData.Instance.Data.SetPlayerDoneCondition(MenuProperty.PlayerDone.None, false);
			
			ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).Subscribe().AddTo(this.gameObject);
        });

		scrv.ADD_TOGGLE ("新規作成時にチュートリアルを開始する", (bool e) => 
		{ 
			// The current value is also passed in as the toggle's initial state.
			isStartTutorial_ = e; 
		}, ()=>{return isStartTutorial_;}, isStartTutorial_);
		
	}
	
}
