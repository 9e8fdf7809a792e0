/*
 * Builds the reinforce confirmation panel for one piece of equipment. Create caches the panel's
 * parts once. Each Setup then fills in the current and next level, the stats at the next level,
 * the price and the material slots, and works out whether reinforcing is allowed. The caller reads
 * the result through IsEnableReinforce and ReinforcePrice. A click on the material area sets a
 * flag that the caller reads through IsToMaterialSelect and resets with ClearToMaterialSelect.
 * Create must run before Setup, because Setup uses the cached animators, text and detail helpers.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithConfirm : BlacksmithBase
{
	public MenuEquipmentData       SelectData         { get { return select_; } }
	public List<MenuEquipmentData> MaterialList       { get { return pickup_; } }
	public int                     ReinforcePrice     { get { return reinforcePrice_; } }
	public int                     TargetReinforceLevel     { get { return targetReinforceLv_; } }
	public bool                    IsEnableReinforce  { get { return isEnable_; } }
	public bool                    IsToMaterialSelect { get { return isToMaterialSelect_; } }


	/// <summary>
	/// Caches the animators, the price text and the status helpers under Root. The animators are
	/// set to UnscaledTime so they keep playing when Time.timeScale is zero.
	/// </summary>
	public void Create(GameObject gameObject)
	{
		Initialize(gameObject);

		// ルートを取得しておく
		var eqpSpace = Root.Find("EquipmentSpace/EquipmentPlate");

		// アニメーター
		paramAnim_ = eqpSpace.Find("StatusUpAnim").GetComponent<Animator>();
		arrowAnim_ = eqpSpace.Find("Arrow/Image").GetComponent<Animator>();
		arrowLvAnim_ = eqpSpace.Find("ArrowLv/Image").GetComponent<Animator>();
		paramAnim_.updateMode = AnimatorUpdateMode.UnscaledTime;
		arrowAnim_.updateMode = AnimatorUpdateMode.UnscaledTime;
		arrowLvAnim_.updateMode = AnimatorUpdateMode.UnscaledTime;

		materialObj_ = Root.Find("MaterialEquip").gameObject;

		// 料金
		priceText_ = Root.Find("EquipmentSpace/Price/Plate/Body/ValGroup/Val").GetComponent<TextMeshProUGUI>();

		// 装備データ
		icon_ = null;
		ability_ = null;
		var statusRoot = eqpSpace.Find("Status");
		icon_ = new MenuEquipmentDetailSetIcon(statusRoot);
		status_ = new MenuEquipmentDetailSetStatus(statusRoot);
		// The favorite toggle only displays state here: its disabled plate is hidden and it cannot
		// be clicked.
		favoriteTgl_ = new MenuToggle(
				statusRoot.Find("TglFavorite").GetComponent<Toggle>(), 
				statusRoot.Find("TglFavorite").GetComponent<Animator>() );
		favoriteTgl_.Toggle.transform.Find("Disabled/Plate").gameObject.SetActive(false);
		favoriteTgl_.Toggle.interactable = false;
		favoriteTgl_.Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		favoriteTgl_.IsOnAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
		

		// 素材装備を展開するボタンを設定
		var img = materialObj_.AddComponent<Image>();
		img.color = Color.clear;
		var animator = materialObj_.GetComponent<Animator>();
		animator.enabled = false;
		var exBtn = materialObj_.GetComponent<ExButton>();
		exBtn.onClick.AddListener( () => { isToMaterialSelect_ = true; });
	}

	/// <summary>
	/// selectData must not be null, because its Data is read right away. A null pickupList counts
	/// as zero materials.
	/// </summary>
	public void Setup(MenuEquipmentData selectData, List<MenuEquipmentData> pickupList,float priceMulRate=1.0f)
	{
		select_ = selectData;
		pickup_ = pickupList;
		pickupCount_ = ( pickup_!=null ) ? pickup_.Count : 0;
		// The next level is capped at the player maximum. For example, level 4 with a maximum of
		// 10 gives 5, while level 10 stays 10, which means there is nothing to reinforce.
		targetReinforceLv_ = Mathf.Min( select_.Data.ReinforceLevel+1, Singleton<PlayerDataMaximum>.Instance.equipReinforceMaximum );

		SetupEquipmentStatus();
		SetupMaterialEquip();

		// When the level can rise, the arrows and stats flash and the price is computed from the
		// current level and base price, scaled by priceMulRate. At the cap, the Off animation
		// plays and the price is 0.
		if ( select_.Data.ReinforceLevel != targetReinforceLv_ )
		{
			var coroutine = Root.gameObject.AddComponent<MenuCoroutineComponent>();
			coroutine.SetCoroutine( new MenuCoroutineFunc<bool>( SetAnimatorTrigger, true) );

			// 強化価格の計算
			reinforcePrice_ = EquipmentData.CalcReinforcePrice( 
				select_.Data.ReinforceLevel,
				select_.Data.ReinforceBasePrice,
				priceMulRate);	
		}
		else // 変化がない場合
		{
			var coroutine = Root.gameObject.AddComponent<MenuCoroutineComponent>();
			coroutine.SetCoroutine( new MenuCoroutineFunc<bool>( SetAnimatorTrigger, false ) );
			reinforcePrice_ = 0;
		}

		priceText_.text = reinforcePrice_.ToString();

		// 強化価値がない場合は強化できない
		isEnable_ = !( select_.Data.ReinforceLevel == targetReinforceLv_ );

		// 強化に必要なゼニーが足りない場合は強化できない
		isEnable_ = isEnable_ && !( reinforcePrice_ > LoadUserData.Player.Zenny );

		// 強化に必要な装備を消費する装備は必要数足りないと強化できない
		if ( IsUpperReinforce( select_.Data.ReinforceLevel ) && select_.Data.MasterData.needAmount_>0 ) // 消費数が設定されている場合
		{
			isEnable_ = isEnable_ && !( pickupCount_ < select_.Data.MasterData.needAmount_ );
		}
		// Clears any click on the material area left over from an earlier showing.
		isToMaterialSelect_ = false;
	}

	/// <summary>
	/// Old ability entries are destroyed before a new MenuEquipmentDetailAbility is built, so
	/// repeated Setup calls do not stack entries.
	/// </summary>
	void SetupEquipmentStatus()
	{
		var statusRoot = Root.Find("EquipmentSpace/EquipmentPlate/Status");
		icon_.Setup( select_ );
		RectTransform abilityPosRoot = statusRoot.Find("PosAbility") as RectTransform;
		abilityPosRoot.DestroyChildren();
		ability_ = new MenuEquipmentDetailAbility( abilityPosRoot );
		ability_.SetAbilityInfo( select_.Data );

		favoriteTgl_.IsOn = select_.Favorite;
		// お気に入りはアニメーションが入るので遅延処理をする
		var componentAni = favoriteTgl_.Toggle.gameObject.AddComponent<MenuCoroutineComponent>();
		componentAni.SetCoroutine( new MenuCoroutineFunc<bool>(InvokeToggleEventCoroutine, favoriteTgl_.IsOn) );

		// 変化レベルを設定する
		var lvText  =      statusRoot.Find("Lv/Val"    ).GetComponent<TextMeshProUGUI>();
		lvText.text = select_.Data.ReinforceLevel.ToString();
		var nlvText =      statusRoot.Find("Lv/NextVal").GetComponent<TextMeshProUGUI>();
		nlvText.text = targetReinforceLv_.ToString();

		status_.Setup( select_.Data );

		SetupAfterStatus(statusRoot);
	}

	IEnumerator InvokeToggleEventCoroutine( bool isOn )
	{
		favoriteTgl_.InvokeToggleEvent(isOn);
		yield return null;
	}

	/// <summary>
	/// The count shows how many materials are picked against NeedAmount. Then up to five slots,
	/// PosEquipIcon00 to PosEquipIcon04, are rebuilt.
	/// </summary>
	void SetupMaterialEquip()
	{
		var matGroup = materialObj_.transform.Find("Normal");
		var val = matGroup.Find("Val").GetComponent<TextMeshProUGUI>();
		val.text = pickupCount_.ToString();
		var valMax = matGroup.Find("ValMax").GetComponent<TextMeshProUGUI>();
		valMax.text = select_.Data.NeedAmount.ToString();

		var gridGroup = matGroup.GetComponent<GridLayoutGroup>();

		// Slots below NeedAmount are shown and the rest hidden. For example, NeedAmount 3 with 1
		// picked shows slots 00 to 02, where 00 holds the picked item and 01 and 02 are blank
		// icons.
		for (int i = 0; i < 5; i++)
		{
			var posIcon = matGroup.Find("PosEquipIcon"+i.ToString("D2")) as RectTransform;
			posIcon.DestroyChildren();
			
			if ( i < select_.Data.NeedAmount ) // 必要装備数表示
			{
				posIcon.gameObject.SetActive(true);
				SetupMaterialIcon( posIcon, gridGroup.cellSize, i );
			}
			else // それ以外は非表示
			{
				posIcon.gameObject.SetActive(false);			
			}
		}

		// The whole material area is shown only when this level consumes materials.
		materialObj_.SetActive( IsUpperReinforce(select_.Data.ReinforceLevel));
	}

	/// <summary>
	/// Fills the "after" values for HP, strength, SP and hit count, computed from the master data
	/// at the target level.
	/// </summary>
	void SetupAfterStatus( Transform root )
	{
		var mst = select_.Data.MasterData;
		var lv = targetReinforceLv_;

		var hp = root.Find("HpAfter/Body/Val").GetComponent<TextMeshProUGUI>();
		hp.text = EquipmentData.CalculateReinforceParameter( lv, mst.primalHp_ ).ToString();

		var atk = root.Find("AtkAfter/Body/Val").GetComponent<TextMeshProUGUI>();
		atk.text = EquipmentData.CalculateReinforceParameter( lv, mst.primalStrength_ ).ToString();

		var sp = root.Find("SpAfter/Body/Val").GetComponent<TextMeshProUGUI>();
		sp.text = EquipmentData.CalculateReinforceParameter( lv, mst.primalSp_ ).ToString();

		var hit = root.Find("HitAfter/Body/Val").GetComponent<TextMeshProUGUI>();
		hit.text = EquipmentData.CalculateReinforceParameter( lv, mst.hitNum_ ).ToString();
	}

	/// <summary>
	/// Each slot gets a new icon that cannot be clicked. The icon image of a picked item is loaded
	/// through a coroutine.
	/// </summary>
	void SetupMaterialIcon( Transform posIcon, Vector2 cellSize, int index )
	{
		var iconPlateRoot = new MenuInstantiateObject( posIcon, EquipmentIconUtility.IconPrefab, "MaterialEquipIcon", cellSize );
		var iconPlate = iconPlateRoot.GetObject();
		EquipmentIconUtility.SetInteractableWithoutDisabled( iconPlate.transform, false );

		// 選択アイコンは表示状態を変更する
		if ( index < pickupCount_ )
		{
			var data = pickup_[index];
			EquipmentIconUtility.SetEquipmentReinforce( iconPlate.transform, data.Data.ReinforceLevel );

			var coroutine = iconPlate.AddComponent<MenuCoroutineComponent>();
			coroutine.SetCoroutine( new MenuCoroutineFunc<Transform,MenuEquipmentData>(MenuIconSetUtility.SetIconSync, iconPlate.transform, data) );
		}
		else
		{
			EquipmentIconUtility.SetIcon( iconPlate.transform, null );
			EquipmentIconUtility.SetEquipmentReinforce( iconPlate.transform, 0 );
		}
	}

	public void ClearToMaterialSelect()
	{
		isToMaterialSelect_ = false;
	}

	/// <summary>
	/// True when the level has reached the lower reinforce tier maximum and the item needs at least
	/// one material.
	/// </summary>
	bool IsUpperReinforce( int reinforceLv )
	{
		return reinforceLv >= Singleton<PlayerDataMaximum>.Instance.equipUnderReinforceMaximum && select_.Data.NeedAmount>0;
	}

	/// <summary>
	/// Plays the flash triggers when the level will rise and the off triggers otherwise. It is run
	/// as a coroutine from Setup.
	/// </summary>
	IEnumerator SetAnimatorTrigger( bool isFlash )
	{
		if ( isFlash )
		{
			arrowAnim_.SetTrigger("flash");
			arrowLvAnim_.SetTrigger("flash");
			paramAnim_.SetTrigger("Flash");
		}
		else
		{
			arrowAnim_.SetTrigger("Off");
			arrowLvAnim_.SetTrigger("Off");
			paramAnim_.SetTrigger("off");
		}
		yield return null;
	}


	private MenuEquipmentData select_ = null;
	private List<MenuEquipmentData> pickup_ = null;

	private GameObject materialObj_;
	private int pickupCount_;
	private TextMeshProUGUI priceText_;
	private Animator arrowAnim_;
	private Animator arrowLvAnim_;
	private Animator paramAnim_;

	private MenuEquipmentDetailSetIcon           icon_ = null;
	private MenuEquipmentDetailAbility           ability_ = null;
	private MenuEquipmentDetailSetStatus         status_ = null;
	private MenuToggle                           favoriteTgl_ = null;
	

	/// <summary>
	/// Price and target level are recomputed by each Setup, and 0 means no reinforcement is
	/// possible.
	/// </summary>
	private int reinforcePrice_;
	private int targetReinforceLv_ = 1;
	private bool isEnable_ = false;
	private bool isToMaterialSelect_=false;
}
