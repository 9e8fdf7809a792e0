/*
 * Holds the menu scene's header/footer and content root. Both stay hidden during OnAwake and are
 * switched on by a coroutine started in Start. The static accessors go through the singleton
 * Instance, so they need a live MenuRoot. isLoadedUserData_ becomes true at the coroutine's first
 * step, before the scenario scene load is awaited.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// メニューでのソロのサービスを定義する
/// </summary>
public class MenuRoot : SingletonBehaviour<MenuRoot>
{
	/// <summary>ルート変数的なものをMenuRoot.XXX,存在確認はMenuRoot.IsValid()で行うこと</summary>
	public static MenuHeaderFooter HeaderFooter
		{ get { return Instance.headerFooter_; } }

	/// <summary>ロードしたか？をMenuRoot.XXXのように見れることにする</summary>
	public static bool IsLoadedUserData { get { return Instance.isLoadedUserData_; } }

	protected override void OnAwake()
	{
		// ヘッダー、フッターのオブジェクトを持っているGameObjectの用意
		var headerAndFooterObject = new MenuHeaderFooterManager( transform );
		headerFooter_ = headerAndFooterObject.HeaderFooter;
		// 一先ず殺しておく。
		headerFooter_.SetActive( false );

		// コンテンツを分ける(主に3DCamera.CullingMask的な物)
		Transform trans = gameObject.transform.Find("ContentsRoot");
		// OnAwakeは「出力の有無」には影響してこないので、一先ず止めておく
		if(trans != null) {
			menuContent_ = trans.gameObject;
			// The content stays inactive until ProcStart turns it on.
			menuContent_.SetActive( false );
		}
		// 常駐Object用の操作用GameObjectを生成しておく
		DontDestroyObjects.LoadIfNotExits();
		Singleton<MenuImageManager>.Instance.Clear();

		// ビルトインマスター読み込み
		MixedTextMasterData.LoadFromBuildin();
		
		isLoadedUserData_ = false;
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		// 残留がいた
		if(SingletonBehaviour<TopDialogManager>.IsValid) {
			SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();
		}
		// The flag is reset here, and ProcStart sets it again.
		isLoadedUserData_ = false;

		StartCoroutine(ProcStart());
	}

	IEnumerator ProcStart() {
		// ロード完了
		isLoadedUserData_ = true;

		// コンテンツのオン
		if(menuContent_ != null) {
			menuContent_.SetActive( true );
		}
		if(headerFooter_ != null)
		{
			headerFooter_.SetActive(true);
		}

		// Waits for the scenario scene to load, then one more frame.
		yield return MapScenarioObjects.LoadScenarioScene();
		yield return null;
	}

	// @caution required: ref(static) handlers.
	GameObject menuContent_;
	MenuHeaderFooter headerFooter_;
	/// <summary>ユーザーデータのロードが完了したかどうか</summary>
	bool isLoadedUserData_;
}
