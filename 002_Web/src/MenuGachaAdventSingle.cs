/*
 * Drives the single-pull reveal by placing a MenuGachaGiftNew inside the advent animation and
 * waiting for that animation to reach Show. It then plays the gift's own reveal and, for a new
 * Yaorozu, opens its character detail. Taps arrive through ClickAction, which can fast-forward the
 * intro or dismiss the gift. For an already-owned Yaorozu, the first tap instead shows the
 * max-level or item-conversion notice. IsComplete and IsCloseChangeDialog tell the caller when the
 * screen may move on.
 */
using System.Collections;
using UnityEngine;

public class MenuGachaAdventSingle : MenuGachaAdventBase
{
	//==================================================================================================================
	// variable:
	//==================================================================================================================
	MenuGachaGiftNew newItem_;
	MenuGachaGift gift_;
	Web.Reward.Yaorozu yaorozuItemData;
	readonly GameObject detailRootObject_;

	bool isComplete_;

	GameObject changeLogoRoot_;

    /// <summary>
    /// Item window found once from the DontDestroyObjects singleton and reused for conversion
    /// notices.
    /// </summary>
    private MapActionGetItemWindow itemWindow_;

    /// <summary>
    /// Set while ShowStockInfo runs, so repeated taps do not start it twice.
    /// </summary>
    private bool isShowStockInfo_ = false;

	bool isNew_;
    bool isShowDetail_;

	// ガチャ終了後に画面を閉じられる事を通知する用
	private bool isCloseChangeDialog_ = false;
    public bool IsCloseChangeDialog { get { return isCloseChangeDialog_; } }

	//==================================================================================================================
	// property:
	//==================================================================================================================
	public MenuGachaGiftNew Item { get { return newItem_; } }

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaAdventSingle(Transform posAdvent, Transform posInfo, GameObject detailRootObject) : base(posAdvent)
	{
		newItem_ = new MenuGachaGiftNew(Advent.RootObject.transform, posInfo);
		detailRootObject_ = detailRootObject;

		isComplete_ = false;

		isNew_ = false;

		isShowStockInfo_ = false;

		isCloseChangeDialog_ = false;

		itemWindow_ = SingletonBehaviour< DontDestroyObjects >.Instance.transform.GetComponentInChildren< MapActionGetItemWindow >();
	}

	//------------------------------------------------------------------------------------------------------------------
	// function public:
	//------------------------------------------------------------------------------------------------------------------
	public void Initialize(MenuGachaGift gift, bool isShowDetail)
	{
		gift_ = gift;

		isComplete_ = false;

		isCloseChangeDialog_ = false;

		newItem_.Initialize(gift);

        // The max/change logo is hidden for each new gift and only shown by ShowStockInfo.
        changeLogoRoot_ = newItem_.Gift.NameRoot.Find("MaxChangeLogo").gameObject;
        changeLogoRoot_.SetActive(false);

		isShowStockInfo_ = false;
		yaorozuItemData = null;

		isNew_ = false;
        isShowDetail_ = isShowDetail;
		// Only Yaorozu gifts carry this data. For plain items it stays null, which ClickAction
		// treats like a new gift.
		yaorozuItemData = gift_.Data< Web.Reward.Yaorozu >();

        if ( yaorozuItemData != null ){
			isNew_ = yaorozuItemData.is_new;
		}

		StartCoroutine( new MenuCoroutineFunc( ProcCoroutine ) );
	}

	IEnumerator ProcCoroutine()
	{
		yield return new WaitUntil(()=> (Advent.Animator.IsName(0,"Show")));
		// Restores normal speed in case ClickAction sped up the In state to skip it.
		Advent.Animator.PlaySpeed = 1.0f;

		yield return newItem_.Start();

        // 帰ってきたのが制覇・変換の場合は詳細はでない
		if ( isNew_ && isShowDetail_ )
		{
			// The detail opens only for a newly obtained Yaorozu, and only when Initialize was
			// asked to show it.
			yield return ShowDetail();
		}

		isComplete_ = true;
	}

	public override void In()
	{
		// Starts the rarity music before the base class plays the advent animation.
		newItem_.PlayME();
		base.In();
	}

	public override void Out()
	{
		base.Out();
	}

    MenuCharacterData CreateCharacterData(Web.Reward.Yaorozu reward)
    {
        // Each slot starts null and is filled only when the user's equipment list holds the
        // matching id from equipment1 or equipment2.
        var equipmentDatas = new EquipmentData[EquipmentData.MaxEquipmentCount];
        var equips = new[] { reward.equipment1, reward.equipment2 };
        for (var i = 0; i < EquipmentData.MaxEquipmentCount; i++)
        {
            equipmentDatas[i] = null;
            var equipItem = LoadUserData.User.EquipmentList.GetItemOrDefault(equips[i]);
            if (equipItem != null)
            {
                equipmentDatas[i] = equipItem.Data;
            }
        }
        return new MenuCharacterData(
            new YaorozuData(
                YaorozuMasterData.Load(reward.MasterID),
                equipmentDatas
            ), -1);
	}

	public override bool ClickAction()
	{
		// Once complete, taps are left for the caller to handle.
		if(IsComplete())
		{
			return false;
		}

		if(Advent.Animator.IsName(0,"In"))
		{
			// A very high play speed runs through the intro almost at once; ProcCoroutine resets
			// it to 1 on Show.
			Advent.Animator.PlaySpeed = 1000.0f;
			return true;
		}

		// New or non-Yaorozu gifts are sent out on tap and return false. An owned Yaorozu consumes
		// the tap to show its stock info first.
		if ((yaorozuItemData == null) || (yaorozuItemData.is_new == true))
        {
			if (newItem_.Gift != null)
			{
				newItem_.Gift.ToOut = true;
				newItem_.StopME();
			}
		}
        else
        {
			// Taps before the gift is shown, or while stock info is running, are swallowed without
			// effect.
			if ( isShowStockInfo_ == false && newItem_.IsShow() )
			{
				isShowStockInfo_ = true;
				StartCoroutine(new MenuCoroutineFunc(ShowStockInfo));
			}
			return true;
		}

		return false;
	}

	public override bool IsComplete()
	{
		return isComplete_;
	}

	IEnumerator ShowDetail()
	{
		if(yaorozuItemData != null)
		{
            MenuCharacterData characterData = CreateCharacterData(yaorozuItemData);
			yield return GetNewCharacter.GetNewShowDetail(detailRootObject_.transform, characterData);
		}
	}

    // 制覇・変換を表示してデータの破棄
    IEnumerator ShowStockInfo()
    {
		if(yaorozuItemData != null)
		{
			var limitLv = changeLogoRoot_.transform.Find("LvMaximumUpLogo").gameObject;
			var itemChange = changeLogoRoot_.transform.Find("ItemChangeLogo").gameObject;

			// アイテム変換するかしないか
			if ( yaorozuItemData.IsConvertItem )
            {
				// Conversion path: shows the change logo and opens the item window with the
				// converted drop. It waits for IsOpenEnd before sending the gift out and flagging
				// that the screen may close.
				changeLogoRoot_.SetActive(true);
		        limitLv.SetActive(false);
				itemChange.SetActive(true);
				
				DropItemData dropItemData = new DropItemData((ItemType)yaorozuItemData.Type, yaorozuItemData.MasterID, yaorozuItemData.Num,yaorozuItemData.yaorozu_stock_num,yaorozuItemData.yaorozu_exp,yaorozuItemData.convert_item);
				itemWindow_.SetItem(dropItemData);
				itemWindow_.Open();
				yield return new WaitUntil(() =>itemWindow_.IsOpenEnd == true);

				if(newItem_.Gift != null)
				{
					newItem_.Gift.ToOut = true;
				}

				isCloseChangeDialog_ = true;
            }
            else
            { 
				// Without conversion only the level-limit logo is shown, and the gift stays until
				// the next tap.
				changeLogoRoot_.SetActive(true);
		        limitLv.SetActive(true);
				itemChange.SetActive(false);
			}
		}

		// Clearing the data makes the next ClickAction take the first branch, so the following tap
		// dismisses the gift.
		yaorozuItemData = null;
		isShowStockInfo_ = false;

        yield break;
    }
}
