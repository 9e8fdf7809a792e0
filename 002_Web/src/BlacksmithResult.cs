/*
 * Shows the reinforced equipment after the change: icon, abilities, stats and favorite state.
 * Create caches the status helpers and the panel Animator, and Setup fills them from the chosen
 * item. Show starts the "In" animation along with an icon flash, OnHide plays "Out" as a
 * coroutine, and IsShow reports whether the panel is in its shown state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithResult : BlacksmithBase
{
	public MenuEquipmentData SelectData{ get { return select_; } }


	public void Create(GameObject gameObject)
	{
		Initialize(gameObject);
		
		animator_ = Root.GetComponent<Animator>();
		
		// ルートを取得しておく
		var eqpSpace = Root.Find("EquipmentSpace/EquipmentPlate");
		
		// 装備データ
		icon_ = null;
		ability_ = null;
		
		var statusRoot = eqpSpace.Find("Status");
		icon_ = new MenuEquipmentDetailSetIcon(statusRoot);
		status_ = new MenuEquipmentDetailSetStatus(statusRoot);
		favoriteTgl_ = new MenuToggle(
				statusRoot.Find("TglFavorite").GetComponent<Toggle>(), 
				statusRoot.Find("TglFavorite").GetComponent<Animator>() );
		favoriteTgl_.Toggle.transform.Find("Disabled/Plate").gameObject.SetActive(false);
		favoriteTgl_.Toggle.interactable = false;
		favoriteTgl_.Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		favoriteTgl_.IsOnAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
	}

	/// <summary>
	/// Only selectData is used.
	/// </summary>
	public void Setup(MenuEquipmentData selectData, MapActionBlacksmithType type)
	{
		select_ = selectData;
		SetupEquipmentStatus();
	}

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

		// The icon animator is looked up after icon_.Setup, under the icon object that call has
		// set up.
		iconAnim_ = icon_.EquipmentIconObject.transform.Find("Normal/StatusUpAnim").GetComponent<Animator>();
		status_.Setup( select_.Data );
	}

	IEnumerator InvokeToggleEventCoroutine( bool isOn )
	{
		favoriteTgl_.InvokeToggleEvent(isOn);
		yield return null;
	}

	/// <summary>
	/// Triggers only when the panel is neither entering nor shown, so repeated calls do not restart
	/// the animation.
	/// </summary>
	public void Show()
	{
		if ( !animator_.IsState( "In", 0 ) && !animator_.IsState( "Show", 0 ) )
		{
			animator_.SetTrigger( "In" );
			iconAnim_.SetTrigger( "Flash" );
		}
	}

	/// <summary>
	/// Yields until the "Out" animation has played.
	/// </summary>
	public IEnumerator OnHide()
	{
		yield return animator_.PlayUpdate( "Out" );
	}

	public bool IsShow()
	{
		return animator_.IsState( "Show", 0 );
	}

	private MenuEquipmentData select_ = null;
	private MenuEquipmentDetailSetIcon icon_ = null;
	private MenuEquipmentDetailAbility ability_ = null;
	private MenuEquipmentDetailSetStatus status_ = null;
	private MenuToggle favoriteTgl_ = null;

	private Animator animator_ = null;
	private Animator iconAnim_ = null;
}
