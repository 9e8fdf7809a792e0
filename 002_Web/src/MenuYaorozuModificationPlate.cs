/*
 * Shows one equipment slot as either a filled unit plate or an empty plate under the same root,
 * and remembers the shown data. Both buttons route clicks to one callback that reports the slot
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuYaorozuModificationPlate
{
	private MenuEquipmentUnitPlate	unit_;
	private MenuEquipmentEmptyPlate	empty_;
	private int	selfIndex_;
	private System.Action<int>	action_;

	private MenuEquipmentData data_;

	public MenuYaorozuModificationPlate(Transform root, int index)
	{
		unit_ = new MenuEquipmentUnitPlate(root);
		empty_ = new MenuEquipmentEmptyPlate(root);
		selfIndex_		= index;
		action_				= null;

		unit_. Button.onClick.AddListener(ButtonActionCallback);
		empty_.Button.onClick.AddListener(ButtonActionCallback);

		data_ = null;
	}

	public MenuEquipmentData EquipData { get { return data_; } }

	public void SetEquipmentData(MenuEquipmentData data)
	{
		// Data counts as present only when both it and its inner Data are non-null; otherwise the
		// empty plate is shown and EquipData becomes null.
		if (data != null	&& data.Data != null) {
			unit_. SetEquipmentData(data);
			unit_. SetActive(true);
			empty_.SetActive(false);
			data_ = data;
		} else {
			empty_.SetActive(true);
			unit_. SetActive(false);
			data_ = null;
		}
	}

	public void SetInteractable(bool isTrue)
	{
		this.empty_. Button.interactable = isTrue;
		this.unit_. Button.interactable = isTrue;
	}

	/// <summary>
	/// Unlike SetInteractable, this also sets each button's "Disabled/Base" child to the same
	/// value, so passing false hides that overlay.
	/// </summary>
	public void SetInteractableWithoutDisabled(bool isTrue)
	{
		empty_. Button.interactable = isTrue;
		var disableObject = empty_.Button.transform.Find("Disabled/Base");
		disableObject.gameObject.SetActive(isTrue);

		unit_. Button.interactable = isTrue;
		disableObject = unit_.Button.transform.Find("Disabled/Base");
		disableObject.gameObject.SetActive(isTrue);
	}

	public void SetButtonAction(System.Action<int> action)
	{
		action_ = action;
	}

	private void ButtonActionCallback()
	{
		// Clicks are ignored until SetButtonAction registers a handler.
		if (action_ == null)	{ return; }
		action_(selfIndex_);
	}
};
