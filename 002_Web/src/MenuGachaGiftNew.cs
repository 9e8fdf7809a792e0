/*
 * Builds the presentation for a newly pulled gift inside the single-pull advent. A Yaorozu gets a
 * rarity-specific gift presenter with its name, character image and music ID; any other item gets
 * a plain MenuGiftItem icon. Only one of the two exists at a time, because both creation paths
 * call Destroy first. IsShow and Start return at once when no presenter was created.
 */
using UnityEngine;
using System.Collections;

public class MenuGachaGiftNew : IMenuGachaGift
{
	//==================================================================================================================
	// variable:
	//==================================================================================================================
	Transform posGet_;
	Transform posInfo_;
	MenuGachaGiftBase gift_;
	MenuGiftItem item_;
	string meId_;

	//==================================================================================================================
	// property:
	//==================================================================================================================
	public MenuGachaGiftBase Gift { get { return gift_; } }

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaGiftNew(Transform posGet, Transform posInfo)
	{
		posGet_ = posGet;
		posInfo_ = posInfo;

		gift_ = null;
		item_ = null;
		meId_ = string.Empty;
	}

	//------------------------------------------------------------------------------------------------------------------
	// function public:
	//------------------------------------------------------------------------------------------------------------------
	public void Initialize(MenuGachaGift gift)
	{
		ItemType itemType = gift.Type;
		switch (itemType)
        {
			case ItemType.Yaorozu:
				{
					YaorozuMasterData yaorozuMaster = ResourceLoader.Load<YaorozuMasterData>(gift.Id,ResourceLoader.DataFolder.Yaorozu);
					// The presenter class and music depend on rarity, and the presenter must exist
					// before its name and image are set.
					CreateYaorozu(yaorozuMaster.character_.rarity_);

					gift_.SetCharacterName(yaorozuMaster.character_.name_);

					UnityEngine.UI.Image charaImage = gift_.CharaRoot.Find("PosChara/Chara").GetComponent<UnityEngine.UI.Image>();
					// The image is hidden until the async sprite load calls back; a null sprite
					// keeps it hidden.
					SetCharacterImage(null, charaImage);

					ResourceLoader.LoadAsync<Sprite>(yaorozuMaster.character_.id_, (sp) => { SetCharacterImage(sp, charaImage); }, ResourceLoader.DataFolder.ChaImage);
				}
				break;

			default:
				// Plain items have no music, so PlayME does nothing for them.
				meId_ = string.Empty;
				CreateItem(gift);
				break;
        }
	}

	private void SetCharacterImage(Sprite sp,UnityEngine.UI.Image image)
    {
		if (image == null) return;

		image.gameObject.SetActive(sp != null);
		image.sprite = sp;
	}

	public bool IsShow()
	{
		// Plain item icons have no show animation, so they count as shown at once.
		if(gift_ == null) { return true; }
		return gift_.IsShow();
	}

	public IEnumerator Start()
	{
		// Without a presenter this waits a single frame.
		if(gift_ == null) { yield return null; }
		else {yield return gift_.Start();}
	}

	//------------------------------------------------------------------------------------------------------------------
	// function private:
	//------------------------------------------------------------------------------------------------------------------
	void CreateYaorozu(RarityValue.Type typeId)
	{
		Destroy();

		switch(typeId)
		{
		case RarityValue.Type.N:
			// N and R share the regular music; SR and UR share the rare one.
			meId_ = "MYaoyorozuget";
			gift_ = new MenuGachaGiftN(posGet_, posInfo_);
			break;

		case RarityValue.Type.R:
			meId_ = "MYaoyorozuget";
			gift_ = new MenuGachaGiftR(posGet_, posInfo_);
			break;

		case RarityValue.Type.SR:
			meId_ = "MYaoyorozugetrare";
			gift_ = new MenuGachaGiftSR(posGet_, posInfo_);
			break;

		case RarityValue.Type.UR:
			meId_ = "MYaoyorozugetrare";
			gift_ = new MenuGachaGiftUR(posGet_, posInfo_);
			break;
		}

		// Reset so the new presenter stays until a tap sets ToOut.
		gift_.ToOut = false;
	}

	void CreateItem(MenuGachaGift gift)
	{
		Destroy();
		item_ = new MenuGiftItem(posGet_);
		MenuGiftItem.ItemInfo data = new MenuGiftItem.ItemInfo(gift.Type, gift.Id, gift.Num);
		item_.Setup(data);
	}

	void Destroy()
	{
		if(gift_ != null)
		{
			gift_.Destroy();
			gift_ = null;
		}

		if(item_ != null)
		{
			item_.Destroy();
			item_ = null;
		}
	}

	public void PlayME()
	{
		// An empty ID means no music was chosen.
		if(meId_.Length > 0)
		{
			AudioManager.PlayMe(meId_);
		}
	}

	public void StopME()
	{
	}
}
