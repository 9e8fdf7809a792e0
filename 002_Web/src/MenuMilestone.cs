/*
 * Builds a milestone panel from a cached prefab under the header's PosMileStone anchor and fills
 * its BtnSpace slots with buttons, toggles or plain objects. The constructor creates the panel
 * through MenuAnimatorObject and sets it to zero scale. It registers the panel with a
 * MenuDestroyBeholder placed under the given parent and sizes AddRoot to the number of slots. Each
 * Add method puts its clone into the first free slot, and In and Out play the show and hide
 * animations through MenuInOutAnimator.
 */
using UnityEngine;
using UnityEngine.UI;
using starling;
using TMPro;

// @note NGUIのUISSprite相当のものを探したが多分無いのでここで作るべし
public class MenuMilestone
{
	MenuInOutAnimator animator_;
	UnityEngine.GameObject object_;
	CachedGameObject origin_ = new CachedGameObject("UI/_Common/Milestone");

	public Transform Root { get; private set; }
	/// <summary>
	/// One entry per child of BtnSpace; null marks a free slot.
	/// </summary>
	public Transform[] AddRoot { get; private set; }
	public TMPro.TextMeshProUGUI Title { get; private set; }
	public MenuInOutAnimator Animator { get { return animator_; } }

	/// <summary>
	/// 生成
	/// </summary>
	public MenuMilestone( Transform parent, string name )
	{
		// The beholder goes under the caller's parent, while the panel itself is created under the
		// header.
		var destroyObjRoot = new GameObject("DestroyBeholder");
		destroyObjRoot.transform.SetParent(parent);
		var destroyObserve = destroyObjRoot.AddComponent<MenuDestroyBeholder>();
		// @note NGUIのindexより呼び出し順の方を意識せざるを得ないこと。

		var header_transform = MenuRoot.HeaderFooter.Header.transform.Find("Header/PosMileStone");
		var procAnim = new MenuAnimatorObject( header_transform, origin_.I, name );
		object_ = procAnim.RootObject;
		// At zero scale the panel cannot be seen after creation.
		object_.transform.localScale = UnityEngine.Vector3.zero;
		Root = object_.transform.GetChild(0);
		destroyObserve.RegisterObject(object_);

		// タイトル文字データ取得
		Title = Root.Find( "TitleText" ).GetComponent<TMPro.TextMeshProUGUI>();
		AddRoot = new Transform[Root.Find("BtnSpace").childCount];
		for(int i = 0;i < AddRoot.Length; ++i) {
			AddRoot[i] = null;
		}

		animator_ = procAnim.Animator;
	}

	/// <summary>
	/// ボタン追加処理
	/// </summary>
	public Button AddButton( GameObject buttonOrg, UnityEngine.Events.UnityAction onClickEv  )
	{
		// Stays null when every slot is already taken.
		Button result = null;

		for( int i = 0; i < AddRoot.Length; i++ )
		{
			// 空きスロットがあればボタンを埋め込む。
			if( AddRoot[i] != null )
			{
				continue;
			}
			// 番号の整形を行なう
			string indexText = string.Format( "{0:00}", i );
			// Slot lookup depends on children named LayoutItem00, LayoutItem01 and so on; e.g.
			// index 3 looks up LayoutItem03.
			Transform itemTransform = Root.Find( "BtnSpace/LayoutItem"+indexText );

			// 終わった生成を行なった対象の下に組み込む
			var instantiattedbutton = MenuInstantiateObject.Instantiate(
				itemTransform, buttonOrg, "Button"+indexText
			);

			// The slot holds the clone's first child, which must carry the Button.
			AddRoot[i] = instantiattedbutton.transform.GetChild(0);
			var button_item = AddRoot[i].GetComponent<Button>();
			button_item.onClick.AddListener( onClickEv );
			result = button_item;

			break;
		}

		// 返す
		return result;
	}

	/// <summary>
	/// トグル追加処理
	/// </summary>
	public Toggle AddToggle( GameObject toggleOrg, bool isTrue, UnityEngine.Events.UnityAction<bool> onClickEv  )
	{
		Toggle result = null;

		for(int i = 0; i < AddRoot.Length; i++) {
			// 空きスロットがあればボタンを埋め込む。
			if(AddRoot[i] != null) {
				continue;
			}
			// 番号の整形を行なう
			string indexText = string.Format( "{0:00}", i );
			Transform itemTransform = Root.Find( "BtnSpace/LayoutItem"+indexText );
			// 終わった生成を行なった対象の下に組み込む
			var instantiattedbutton = MenuInstantiateObject.Instantiate(
				itemTransform, toggleOrg, "Toggle"+indexText
			);
			
			AddRoot[i] = instantiattedbutton.transform.GetChild(0);
			var button_item = AddRoot[i].GetComponent<Toggle>();
			// isOn is set before the listener is added, so the starting value does not call
			// onClickEv.
			button_item.isOn = isTrue;
			button_item.onValueChanged.AddListener( onClickEv );
			result = button_item;

			break;
		}

		// 返す
		return result;
	}

	/// <summary>
	/// ゲームオブジェクト追加処理
	/// </summary>
	public GameObject AddGameObject( GameObject origin )
	{
		GameObject result = null;
		for(int i = 0; i < AddRoot.Length; i++) {
			// 空きスロットがあればボタンを埋め込む。
			if(AddRoot[i] != null) {
				continue;
			}
			// 番号の整形を行なう
			string indexText = string.Format( "{0:00}", i );
			Transform itemTransform = Root.Find( "BtnSpace/LayoutItem"+indexText );
			// 終わった生成を行なった対象の下に組み込む
			result = MenuInstantiateObject.Instantiate(
				itemTransform, origin, "Object"+indexText
			);
			
			// Here the clone itself fills the slot, not its first child as with buttons and
			// toggles.
			AddRoot[i] = result.transform;
			break;
		}

		// 返す
		return result;
	}

	/// <summary>
	/// 表示設定
	/// </summary>
	public void SetActive( bool isActive )
	{
		if( isActive )
		{
			// 表示処理
			In();
		}
		else
		{
			// 非表示処理
			Out();
		}
	}

	/// <summary>
	/// 表示処理
	/// </summary>
	public void In()
	{
		animator_.In();
	}

	/// <summary>
	/// 非表示処理
	/// </summary>
	public void Out()
	{
		animator_.Out();
	}
}
