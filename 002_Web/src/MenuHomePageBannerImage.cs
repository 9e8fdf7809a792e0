/*
 * Describes the pages of the home banner carousel. Each page carries a page number and a sprite,
 * which is either loaded by name from the home banner image folder or passed in. Each subclass
 * reports its kind through GetTypeId so callers can branch on it. An event page keeps event master
 * data, a transition page resolves a jump id into a scene and optional parameter, a URL page keeps
 * an address, and a None page only carries its image.
 */
using UnityEngine;

public abstract class MenuHomePageBannerImage
{
	public enum Type
	{
		None,
		Event,
		Transition,
		URL,
		Notice,
	}

	//-------------------------------------------------------------
	public MenuHomePageBannerImage(int no, string name)
	{
		pageNo_ = no;
		// Loading by name ties the sprite to the home banner folder; the Sprite overload skips
		// loading.
		spriteImage_ = ResourceLoader.Load<Sprite>(name, ResourceLoader.DataFolder.HomeBannerImage);
	}

	//-------------------------------------------------------------
	public MenuHomePageBannerImage(int no, Sprite image)
	{
		pageNo_ = no;
		spriteImage_ = image;
	}

	//-------------------------------------------------------------
	public int PageNo {get {return pageNo_;}}
	public Sprite SpriteImage {get{return spriteImage_;}}

	//-------------------------------------------------------------
	public abstract Type GetTypeId();

	//=============================================================
	// 非公開メンバ変数
	//=============================================================
	private int pageNo_;
	private Sprite	spriteImage_;
}

//=============================================================
// イベント
//=============================================================
public class MenuHomePageBannerImageEvent : MenuHomePageBannerImage
{
	//-------------------------------------------------------------
	public MenuHomePageBannerImageEvent(EventMasterData masterData, int no, string texName) : base(no, texName)
	{
		// Only the event variant loads its sprite by texture name.
		masterData_ = masterData;
	}

	//-------------------------------------------------------------
	public EventMasterData MasterData {get {return masterData_;}}

	//-------------------------------------------------------------
	public override Type GetTypeId()
	{
		return Type.Event;
	}

	//=============================================================
	// 非公開メンバ変数
	//=============================================================
	private EventMasterData masterData_;
}

//=============================================================
// シーン遷移
//=============================================================
public class MenuHomePageBannerImageTransition : MenuHomePageBannerImage
{
	//-------------------------------------------------------------
	public MenuHomePageBannerImageTransition(BannerJump jumpId, string jumpVal, int no, Sprite image) : base(no, image)
	{
		// Each jump id fills sceneId_ and, where the next scene needs it, deliverObject_. An id
		// not listed here leaves sceneId_ at the enum's default value and deliverObject_ null.
		switch(jumpId)
		{
		case BannerJump.Gacha:
			sceneId_ = MenuManager.Scene.Gacha;
			break;
		case BannerJump.Quest:
			SetToQuest(jumpVal);
			break;
		case BannerJump.Shop:
			SetToShop(jumpVal);
			break;
		case BannerJump.Notice:
			sceneId_ = MenuManager.Scene.Notice;
			// jumpVal must be an integer notice id here, since int.Parse throws on anything else.
			deliverObject_ = new MenuNotice.DeliverParam(int.Parse(jumpVal));
			break;
		}
	}

	//-------------------------------------------------------------
	public MenuManager.Scene SceneId		{ get { return sceneId_; } }
	public object DeliverObject				{ get { return deliverObject_; } }
	/// <summary>
	/// True only when a shop jump resolved to the beginner pack.
	/// </summary>
	public bool IsBegginerPack				{ get { return isBegiinerPack_; } }

	//-------------------------------------------------------------
	private void SetToQuest(string jumpVal)
	{
		MenuSettingData settingData = SingletonBehaviour<MenuManager>.Instance.SettingData;
		// Finds the settings entry whose key compares equal to jumpVal; without a match, the scene
		// id is left at its default.
		var param = settingData.BannerToQuestParam.Find(p => {return p.key_.CompareTo(jumpVal) == 0;});
		if(param == null) return;
		// The entry's target is used directly as the destination scene.
		sceneId_ = param.target_;
	}

	//-------------------------------------------------------------
	private void SetToShop(string jumpVal)
	{
		MenuSettingData settingData = SingletonBehaviour<MenuManager>.Instance.SettingData;
		// Same lookup in the shop table; a match always goes to the shop scene and passes the
		// entry's target as the shop type to open.
		var param = settingData.BannerToShopParam.Find(p => {return p.key_.CompareTo(jumpVal) == 0;});
		if(param == null) return;
		sceneId_ = MenuManager.Scene.Shop;
		deliverObject_ = new MenuShopManager.DeliverParam(param.target_);
		// Lets callers tell a beginner pack jump apart from other shop jumps.
		isBegiinerPack_ = (param.target_ == MenuShopManager.Type.BeginnerPack);
	}

	//-------------------------------------------------------------
	public override Type GetTypeId()
	{
		return Type.Transition;
	}

	//=============================================================
	// 非公開メンバ変数
	//=============================================================
	private MenuManager.Scene sceneId_;								// 遷移先のシーンID
	private object deliverObject_ = null;							// 次シーンへパラメータを渡す場合はここ経由で
	private bool isBegiinerPack_ = false;
}

//=============================================================
// URL(ブラウザ起動)
//=============================================================
public class MenuHomePageBannerImageURL : MenuHomePageBannerImage
{
	//-------------------------------------------------------------
	public MenuHomePageBannerImageURL(string url, int no, Sprite image) : base(no, image)
	{
		// The address is stored as given and only exposed through URL.
		url_ = url;
	}

	//-------------------------------------------------------------
	public string URL {get {return url_;}}

	//-------------------------------------------------------------
	public override Type GetTypeId()
	{
		return Type.URL;
	}

	//=============================================================
	// 非公開メンバ変数
	//=============================================================
	private string url_;
}

//=============================================================
// データのみ（何もしない）
//=============================================================
public class MenuHomePageBannerImageNone : MenuHomePageBannerImage
{
	//-------------------------------------------------------------
	public MenuHomePageBannerImageNone(int no, Sprite image) : base(no, image)
	{
	}
	//-------------------------------------------------------------
	public override Type GetTypeId()
	{
		// Carries only an image and a page number.
		return Type.None;
	}
}
