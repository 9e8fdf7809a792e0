/// <summary>
/// Drives one equipment slot. It holds a name text under the open root and an instantiated
/// equipment icon button. Click and long press on that button report the slot's current data to the
/// action, with false or true. An animator under the close root is triggered On when the slot holds
/// equipment and Off otherwise. Set(data) stores the data, fills the name and reinforce level
/// (empty and 0 when there is no equipment), starts the icon coroutine and sets the light.
/// </summary>
public class MenuYaorozuDetailEquipUnitControl
{
	private MenuEquipmentData			data_		= null;

	private MenuInstantiateObject		object_		= null;

	private TMPro.TextMeshProUGUI		equipName_	= null;

	private UnityEngine.Animator		light_		= null;
	
	private System.Action<MenuEquipmentData, bool>	action_	= null;

	public MenuYaorozuDetailEquipUnitControl( UnityEngine.Transform openRoot, UnityEngine.Transform closeRoot, System.Action<MenuEquipmentData, bool> action )
	{
		data_ = null;

		action_ = action;

		equipName_ = openRoot.GetComponent<TMPro.TextMeshProUGUI>();
		equipName_.text = string.Empty;
		
		//装備アイコン
		var equipIconRoot = openRoot.Find("PosEquipIcon") as UnityEngine.RectTransform;
		var puniqueObj = EquipmentIconUtility.IconPrefab;
		object_ = new MenuInstantiateObject(equipIconRoot, puniqueObj, "EquipIcon", equipIconRoot.sizeDelta);
		var clickObj = object_.GetObject().GetComponent<ExButton>();
		clickObj.onClick.AddListener(ClickEventCallback);
		clickObj.OnLongPress.AddListener(PressEventCallback);

		light_ = closeRoot.GetComponent<UnityEngine.Animator>();
        // A new slot starts unlit.
        Set(false);
    }

    /// <summary>
    /// オブジェクトをアクティブ化しながら、装備状況のステータスを満たす
    /// </summary>
    /// <param name="data"></param>
    public void Set( MenuEquipmentData data )
	{
		data_ = data;

		// A MenuEquipmentData with null Data counts as an empty slot. A null data itself would
		// throw here.
		bool isActive = ( data_.Data != null );
		string name = string.Empty;
		int level = 0;
		
		if( isActive == true )
		{
			name = data_.Data.Name;
			level = data_.Data.ReinforceLevel;
		}

		//装備アイコン設定
		var compo = object_.RootObject.AddComponent<MenuCoroutineComponent>();
		// Every Set adds another coroutine component to the icon root to update the icon.
		compo.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, MenuEquipmentData>(MenuIconSetUtility.SetIconSync, object_.GetObject().transform, data_));
		EquipmentIconUtility.SetEquipmentReinforce(object_.GetObject().transform, level);
		equipName_.text = name;

		Set(isActive);
	}	// Set()

	private void Set(bool isTrue)
	{
		// Both triggers are reset first, so a trigger not yet consumed cannot fire after the new
		// one.
		light_.ResetTrigger("On");
		light_.ResetTrigger("Off");

		light_.SetTrigger( isTrue ? "On" : "Off" );
	}	// Set()

	private void ClickEventCallback()
	{
		if( action_ == null )
		{
			return;
		}
		// Reports null data if Set has never been called.
		action_(data_, false);
	}	// ClickEventCallback()

	private void PressEventCallback()
	{
		if(  action_ == null )
		{
			return;
		}
		action_(data_, true);
	}	// PressEventCallback()
}	// MenuYaorozuDetailEquipUnitControl
