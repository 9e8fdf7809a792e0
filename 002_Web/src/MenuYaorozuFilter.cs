/*
 * Builds the character filter panel. It loads a scroll prefab and stacks these plates into its
 * layout: element and rarity, other, skill, ability and equipment. Toggles are registered for each
 * category. The height of each shown plate is summed to size the layout and set its starting
 * offset. all_ collects every toggle so SetActive and SetDefault can walk them in one pass.
 * IsChange and ClearChange work through the six toggle groups.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
/// <summary>
/// 全ての武将のフィルター
/// </summary>
public class MenuYaorozuFilter : IMenuFilter {
	public MenuYaorozuFilter(Transform root,bool isUseOthers) 
	{
		const string filterPath = "UI/_Common/SortFilter/ScrollFilter";
		GameObject filterObj = ResourceLoader.Load<GameObject>(filterPath, ResourceLoader.DataFolder.Root);
		GameObject instance = MenuInstantiateObject.Instantiate(root, filterObj, "ScrollFilter");
		// Gathers the height of each plate that counts toward the layout. The other plate is added
		// only when isUseOthers is true.
		float defSizeY = 0.0f;
		
		root_ = instance.transform as RectTransform;
		
		layout_ = root_.Find("Scroll View/Viewport/Layout") as RectTransform;

		RectTransform inElem = SetupFilterPlate(layout_,"FilterPlateElementRare") as RectTransform;

		//属性
		Transform elementLayout = inElem.Find("Element/Element");
		// The Void cell is hidden and never registered, so it has no toggle.
		elementLayout.Find("Void").gameObject.SetActive(false);
		element_ = elementLayout.gameObject.AddComponent<MenuFilterToggleElement>();
		element_.Initialize();
		element_.RegisterItem(Element.Fire, "Fire");
		element_.RegisterItem(Element.Water, "Water");
		element_.RegisterItem(Element.Leaf, "Leaf");
		element_.RegisterItem(Element.Light, "Light");
		element_.RegisterItem(Element.Dark, "Dark");

		//レアリティ
		Transform rareLayout = inElem.Find("Rare/Layout");
		rarity_ = rareLayout.gameObject.AddComponent<MenuFilterToggleRarity>();
		rarity_.Initialize();
		rarity_.RegisterItem(RarityValue.Type.N, "N");
		rarity_.RegisterItem(RarityValue.Type.R, "R");
		rarity_.RegisterItem(RarityValue.Type.SR, "SR");
		rarity_.RegisterItem(RarityValue.Type.UR, "UR");

		defSizeY = defSizeY + inElem.sizeDelta.y;

		//他　何も入れない場合アウト切る
		RectTransform win = SetupFilterPlate(layout_, "FilterOther") as RectTransform;
		Transform otherLayout = win.Find("Other/Type");
		// Only Favorite is registered here; the Create cell is hidden.
		otherLayout.Find("Create").gameObject.SetActive(false);
		others_ = otherLayout.gameObject.AddComponent<MenuFilterToggleOthers>();
		others_.Initialize();
		others_.RegisterItem(MenuProperty.OthersFilter.Favorite, "Favorite");
		win.gameObject.SetActive(isUseOthers);
		// When the other plate is hidden, its toggles are forced off so none is left on out of
		// sight.
		if (false == isUseOthers)
		{
			foreach (MenuProperty.OthersFilter type in others_.Types) {
				others_.Get(type).IsOn = false;
			}
		}
		else
		{
			defSizeY = defSizeY + win.sizeDelta.y;
		}

		//スキル種別
		RectTransform inSkill = SetupFilterPlate(layout_, "FilterSkill") as RectTransform;
		Transform skillLayout = inSkill.Find("Skill/Type");
		skill_ = skillLayout.gameObject.AddComponent<MenuFilterToggleSkill>();
		skill_.Initialize();
		skill_.RegisterItem(CommandProperty.ButtonType.Atk, "Atk");
		skill_.RegisterItem(CommandProperty.ButtonType.Heal, "Heal");
		skill_.RegisterItem(CommandProperty.ButtonType.Sup, "Sup");

		defSizeY = defSizeY + inSkill.sizeDelta.y;
		
		//アビリティ
		Transform inAbility = SetupFilterPlate(layout_,"FilterAbility");
		abilityFilterData_ = new MenuYaorozuAbilityFilterItem(inAbility);

		GridLayoutGroup inAbilityGrp = inAbility.GetComponent<GridLayoutGroup>();
		// The ability plate's height comes from its grid, because the item count varies. The
		// height is padding top and bottom, plus rows times cellSize.y, plus (rows − 1) times
		// spacing.y. For example, padding 10 + 10, cell 80, spacing 8 and 7 items in 3 columns
		// give 20 + 240 + 16 = 276. With no items only the padding counts. constraintCount must be
		// above zero.
		float sizeYAbility = inAbilityGrp.padding.top + inAbilityGrp.padding.bottom;
		if(0 < abilityFilterData_.ItemData.ItemList.Length)
		{
			// The division rounds up, so a partial last row is counted. For example, 7
			// items with 3 columns give row 3. Mathf.Max keeps at least one row when there
			// are fewer items than columns.
			int row = Mathf.Max(1,(abilityFilterData_.ItemData.ItemList.Length + inAbilityGrp.constraintCount - 1) / inAbilityGrp.constraintCount);
			sizeYAbility = sizeYAbility + (inAbilityGrp.cellSize.y * row) + (inAbilityGrp.spacing.y * (row-1));
		}

		defSizeY = defSizeY + sizeYAbility;
		
		//装備
		RectTransform inEquipment = SetupFilterPlate(layout_,"FilterEquipment") as RectTransform;
		TextMeshProUGUI window = inEquipment.Find("Equipment/TextLabel").GetComponent<TextMeshProUGUI>();
		// The label text is set in code rather than taken from the prefab.
		window.text = "装備可能武具";

		Transform equipmentLayout = inEquipment.Find("Equipment/Type");
		equipment_ = equipmentLayout.gameObject.AddComponent<MenuFilterToggleEquipment>();
		equipment_.Initialize();
		equipment_.RegisterItem(EquipmentCategory.Katana, "Katana");
		equipment_.RegisterItem(EquipmentCategory.Polearm, "Polearm");
		equipment_.RegisterItem(EquipmentCategory.Fighting, "Fighting");
		equipment_.RegisterItem(EquipmentCategory.Throwing, "Throwing");
		equipment_.RegisterItem(EquipmentCategory.Ritual, "Ritual");
		equipment_.RegisterItem(EquipmentCategory.Book, "Book");
		equipment_.RegisterItem(EquipmentCategory.Firearm, "Firearm");
		equipment_.RegisterItem(EquipmentCategory.HeavyCloth, "HeavyCloth");
		equipment_.RegisterItem(EquipmentCategory.LightCloth, "LightCloth");
		equipment_.RegisterItem(EquipmentCategory.None, "None");

		defSizeY = defSizeY + inEquipment.sizeDelta.y;

		//初期化
		all_ = new List<MenuToggle>();
		foreach(Element type in element_.Types) {
			all_.Add(element_.Get(type));
		}
		foreach(RarityValue.Type type in rarity_.Types) {
			all_.Add(rarity_.Get(type));
		}
		foreach(MenuProperty.OthersFilter type in others_.Types) {
			all_.Add(others_.Get(type));
		}
		foreach(CommandProperty.ButtonType type in skill_.Types) {
			all_.Add(skill_.Get(type));
		}
		foreach(int type in abilityFilterData_.Toggle.Types) {
			all_.Add(abilityFilterData_.Toggle.Get(type));
		}
		foreach(EquipmentCategory type in equipment_.Types) {
			all_.Add(equipment_.Get(type));
		}
		// The offset is half the difference between the content height and the root height,
		// negated. For example, content 1000 and root 600 give −200. The layout's own height is
		// then set to the content sum.
		defY_ = (-(defSizeY - root_.sizeDelta.y) * 0.5f);
		layout_.localPosition = new Vector3(0.0f, defY_, 0.0f);
		layout_.sizeDelta = new Vector2(layout_.sizeDelta.x, defSizeY);
	}
	
	public MenuFilterToggleElement  ElementToggle 	{ get{ return(element_);    }}
	public MenuFilterToggleRarity  RarityToggle 	{ get{ return(rarity_);     }}
	public MenuFilterToggleEquipment  EquipmentToggle 	{ get{ return(equipment_);     }}
	public MenuFilterToggleOthers  OthersToggle 	{ get{ return(others_);     }}
	public MenuFilterToggleAbility  AbilityToggle 	{ get{ return(abilityFilterData_.Toggle);     }}
	public MenuAbilityFilterItemData  AbilityItemData 	{ get{ return(abilityFilterData_.ItemData);     }}
	public MenuFilterToggleSkill  SkillToggle 	{ get{ return(skill_);     }}

	public void SetActive(bool isActive)
	{
		// On activation, each toggle's event is fired again with its current state, with the sound
		// turned off, so each toggle's event listeners see the current state without playing a
		// click.
		root_.gameObject.SetActive(isActive);
		if (true == isActive) {
			all_.ForEach((toggle) => {
				toggle.ToggleEvent.IsCallSe = false;
				toggle.InvokeToggleEvent(toggle.IsOn);
				toggle.ToggleEvent.IsCallSe = true;
			});
		}

	}
	/// <summary>
	/// 初期状態
	/// </summary>
	public void SetDefault()
	{
		// Turns every toggle off, muting the sound around each change.
		all_.ForEach((toggle) => {
			toggle.ToggleEvent.IsCallSe = false;
			toggle.IsOn = false;
			toggle.ToggleEvent.IsCallSe = true;
			});
	}
	/// <summary>
	/// 表示位置開始地
	/// </summary>
	public void ResetPosition()
	{
		// Moves the layout back to the offset worked out in the constructor, keeping x and z.
		Vector3 logPos = layout_.localPosition;
		logPos.y = defY_;
		layout_.localPosition = logPos;
	}
	/// <summary>
	/// チェンジフラグ状態
	/// </summary>
	public bool IsChange()
	{
		// Reports true as soon as any group has a change.
		if(true == abilityFilterData_.Toggle.IsChange) { return(true);}
		if(true == others_.IsChange) { return(true);}
		if(true == equipment_.IsChange) { return(true);}
		if(true == rarity_.IsChange) { return(true);}
		if(true == element_.IsChange) { return(true);}
		if(true == skill_.IsChange) { return(true);}
		return(false);
	}
	/// <summary>
	/// チェンジフラグをクリア
	/// </summary>
	public void ClearChange()
	{
		abilityFilterData_.Toggle.ClearChange();
		others_.ClearChange();
		equipment_.ClearChange();
		rarity_.ClearChange();
		element_.ClearChange();
		skill_.ClearChange();
	}
	
	/*----------------------------------------------------------
		[ 内部関数 ]
	----------------------------------------------------------*/
	/// <summary>
	/// フィルタプレート生成
	/// </summary>
	Transform  SetupFilterPlate(Transform parent, string name){
		// Loads the named plate prefab from the shared sort/filter folder and instantiates it
		// under parent with the same name.
		const string basePath = "UI/_Common/SortFilter/";
		GameObject filterObj = ResourceLoader.Load<GameObject>(basePath+ name, ResourceLoader.DataFolder.Root);
		GameObject instance = MenuInstantiateObject.Instantiate(parent, filterObj, name);
		return(instance.transform);
	}
	
	private RectTransform   root_ = null;
	private RectTransform  layout_ = null;
	
	private float defY_ = 0.0f;
	
	private MenuFilterToggleElement       element_ = null;
	private MenuFilterToggleRarity         rarity_ = null;
	private MenuFilterToggleEquipment  equipment_ = null;
	private MenuFilterToggleOthers         others_ = null;
	private MenuYaorozuAbilityFilterItem  abilityFilterData_ = null;
	private MenuFilterToggleSkill          skill_  = null;
	private List<MenuToggle>               all_    = null;
}
