/*
 * Confirmation dialog shown after a shop purchase. SetUp fills the name, quantity and icon from a
 * BuyInfo, plus an element icon for equipment. WaitForOpen2Close keeps the dialog active only
 * while the base class's open-to-close sequence runs. Start wires the OK button and the icon and
 * then hides the object, so the dialog stays inactive between uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapActionShopBuyAfterDialog : OKDialog
{
	/// <summary>
	/// Element icon image, created on the first equipment SetUp and reused afterwards.
	/// </summary>
	private Image elementImage_;

	/// <summary>
	/// Paths resolve under this dialog, except the two TextName finders and PosElementIcon, which
	/// resolve under their own name group.
	/// </summary>
	private CachedComponentFinder<Transform> cachedCommonNameGroup_ = new CachedComponentFinder<Transform>("ContentSpace/Item/NameGroup");

	private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedCommonNameText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("TextName");

	private CachedComponentFinder<Transform> cachedEquipNameGroup_ = new CachedComponentFinder<Transform>("ContentSpace/Item/NameEquipGroup");

	private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedEquipNameText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("TextName");

	private CachedComponentFinder<Transform> cachedEquipElement_ = new CachedComponentFinder<Transform>("PosElementIcon");

	private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedNumText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("ContentSpace/Item/NumberGroup/TextNumber");

	private CachedComponentFinder<Transform> cachedIcon_ = new CachedComponentFinder<Transform>("ContentSpace/Item/IconGroup/PosIcon");

	private CachedComponentFinder<Button> cachedOkButton_ = new CachedComponentFinder<Button>("FooterSpace/BtnSpace/LayoutItem/BtnApply");

	private ItemIcon icon_ = new ItemIcon();

	private Transform CommonNameGroup => cachedCommonNameGroup_.GetComponent(base.transform);

	private TMPro.TextMeshProUGUI CommonNameText => cachedCommonNameText_.GetComponent(CommonNameGroup);

	private Transform EquipNameGroup => cachedEquipNameGroup_.GetComponent(base.transform);

	private TMPro.TextMeshProUGUI EquipNameText => cachedEquipNameText_.GetComponent(EquipNameGroup);

	private Transform EquipElement => cachedEquipElement_.GetComponent(EquipNameGroup);

	private TMPro.TextMeshProUGUI NumText => cachedNumText_.GetComponent(base.transform);

	private Transform Icon => cachedIcon_.GetComponent(base.transform);

	private Button OKButton => cachedOkButton_.GetComponent(base.transform);

	protected override void Start()
	{
		// Button and icon are prepared before base.Start; the object then hides itself until
		// WaitForOpen2Close activates it.
		OkButton = OKButton;
		icon_.Initialize(Icon);
		base.Start();
		CachedAnimator = GetComponent<Animator>();
		base.gameObject.SetActive(value: false);
	}

	public override IEnumerator WaitForOpen2Close()
	{
		// Active only for one open-to-close cycle; one frame passes after activation before the
		// base sequence starts.
		base.gameObject.SetActive(value: true);
		yield return null;
		yield return base.WaitForOpen2Close();
		base.gameObject.SetActive(value: false);
	}

	public void SetUp(MapActionShopBuyDialog.BuyInfo info)
	{
		// Equipment uses the name group that has an element slot; every other item type uses the
		// common name group.
		bool flag = info.item_.Type == ItemType.Equip;
		EquipNameGroup.gameObject.SetActive(flag);
		CommonNameGroup.gameObject.SetActive(!flag);
		if (info.item_.Type == ItemType.Equip)
		{
			EquipNameText.text = info.item_.Name;
			EquipmentItemData equipmentItemData = info.item_.ItemData as EquipmentItemData;
			// When the equipment's ItemData is not EquipmentItemData, the element slot is left as
			// it was from any earlier SetUp.
			if (equipmentItemData != null)
			{
				if (null == elementImage_)
				{
					// The element prefab is instantiated into the slot only once, and its
					// Normal/Icon image is kept and scaled to fill the slot.
					GameObject gameObject = UnityEngine.Object.Instantiate(EquipmentIconUtility.ElementIconPrefab, EquipElement, worldPositionStays: false);
					elementImage_ = gameObject.transform.GetChildComponent<Image>("Normal/Icon");
					ItemIcon.FillScale(EquipElement, gameObject.transform);
				}
				// None and Void hide the element slot; any other element shows its sprite, loaded
				// synchronously.
				switch (equipmentItemData.MasterData.fitableElement_)
				{
				case Element.None:
				case Element.Void:
					EquipElement.gameObject.SetActive(false);
					break;
				default:
					EquipElement.gameObject.SetActive(true);
					elementImage_.sprite = EquipmentIconUtility.GetElementImage(equipmentItemData.MasterData.fitableElement_, MenuImageLoadType.Sync).Image;
					break;
				}
			}
		}
		else
		{
			CommonNameText.text = info.item_.Name;
		}
		// Quantity and icon are set for every item type, whichever name group is shown.
		NumText.text = info.num_.ToString();
		icon_.SetItem(info.item_.Type, info.item_.ItemData);
	}
}
