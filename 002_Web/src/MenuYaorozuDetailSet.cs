/*
 * Fills a character detail panel under one root Transform by finding child nodes by fixed paths
 * and writing text, sprites and slider values into them. The constructor caches the portrait
 * Image, hides the portrait and builds one skill icon per equipment slot. Setup must run before
 * the panel shows data: it starts the asynchronous portrait load, loads the rarity plate, runs the
 * section setters in turn, and registers the click callback on the portrait. SetCharacterImage
 * keeps the portrait hidden whenever its sprite is null. The static SetNameInfo and SetStatusInfo
 * take their own root, so callers can fill any layout that has the same child names.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Object = UnityEngine.Object;

public class MenuYaorozuDetailSet
{
	/// <summary>
	/// Every Find path in the instance methods is relative to this root.
	/// </summary>
	private Transform root_;
	/// <summary>
	/// SetLvInfo indexes its values_ by level minus one to get the current level's sum_ and need_.
	/// </summary>
	private ExpTableMasterDataBundle expMasterData_;

	// スキル情報.
	private MenuYaorozuDetailSkillIcon[] skill_;

	// キャラ画像.
	private Image characterImg_;
	/// <summary>
	/// Assigned only in Setup, so RarityImage needs Setup to have run first.
	/// </summary>
	private Image rarityImg_;
	/// <summary>
	/// Handed to the portrait's click component on every Setup.
	/// </summary>
	private readonly UnityEngine.Events.UnityAction unityAction_;

	// コンストラクタ.
	public MenuYaorozuDetailSet( Transform root, ExpTableMasterDataBundle expMasterData,
		UnityEngine.Events.UnityAction unityAction )
	{
		this.root_ = root;
		this.expMasterData_ = expMasterData;
		this.unityAction_ = unityAction;

		// シーン拡張機能を使用しないものはあらかじめ非表示にしておく.
		Transform lvBarChange = root_.Find("ParameterPlate/Parameter/Status/Lv/ExperienceValueBar00/Bar/BarChange");
		// Hidden once here; nothing in this class turns it back on.
		lvBarChange.gameObject.SetActive(false);

		// キャラ画像.
		characterImg_ = root_.Find("Chara").GetComponent<Image>();
		// 画像はローカルから取得した後に変更する_
		this.SetCharacterImage( null );

		// スキル情報.
		skill_ = new MenuYaorozuDetailSkillIcon[EquipmentData.MaxEquipmentCount];
		// The loop count is EquipmentData.MaxEquipmentCount, so skill_[i] lines up with the i-th
		// skill plate that SetSkillInfo fills.
		for ( int i = 0 ; i < skill_.Length ; ++i ) {
			// Plate names are 1-based and two digits: i = 0 finds PlateStatusMove01, and i = 9
			// finds PlateStatusMove10.
			Transform parent = root_.Find("ParameterPlate/Parameter/Skill/PlateStatusMove" + string.Format("{0:d2}", i+1));
			Transform iconRoot = parent.Find("SkillElement/PosSkillIcon");
			skill_[i] = new MenuYaorozuDetailSkillIcon(iconRoot);
		}
	}

	// 立ち絵画像.
	public Sprite CharacterImage
	{
		// Null until the asynchronous load delivers a sprite, and again after ClearCharacterImage.
		get { return characterImg_.sprite; }
	}

	public Sprite RarityImage
	{
		get { return rarityImg_.sprite; }
	}

	// パラメータ設定.
	public void Setup( MenuCharacterData characterData, bool isMenuSet )
	{
		YaorozuData yrzData = characterData.Data;

		// Clearing first hides the previous character's portrait while the new one loads; the load
		// callback shows it again once a sprite arrives.
		this.SetCharacterImage( null );
		ResourceLoader.LoadAsync<Sprite>(
			yrzData.masterData_.character_.id_,
			this.SetCharacterImage,
			ResourceLoader.DataFolder.ChaImage );

		rarityImg_ = root_.Find("ImageRarePlate").GetComponent<Image>();
		// The asset path ends with the rarity value, so each rarity needs its own plate sprite
		// under that folder.
		rarityImg_.sprite = ResourceLoader.Load<Sprite>( "UI/Yaorozu/Textures/RarePlate/" + yrzData.Rarity,
			ResourceLoader.DataFolder.Root);

		// Each setter finds its own nodes, so the sections do not depend on each other's order.
		this.SetNameInfo( yrzData );
		SetLvInfo( characterData, isMenuSet );
		this.SetStatusInfo( yrzData );
		SetSpecialInfo( yrzData );
		SetSkillInfo( yrzData );
		SetAbilityInfo( yrzData );

		// 立ち絵クリック対象として登録.
		characterImg_.raycastTarget = true;
		// The MenuClickComponent is added on the first Setup call and reused on later calls.
		MenuClickComponent click = characterImg_.gameObject.GetComponent<MenuClickComponent>();
		// Reusing the existing component keeps repeated Setup calls from stacking click handlers.
		if ( click == null ) {
			click = characterImg_.gameObject.AddComponent<MenuClickComponent>();
		}
		click.ClickEvent = unityAction_;
	}
	
	private void SetCharacterImage( Sprite img )
	{
		// The object is active exactly when a sprite is given, so a null sprite hides the portrait
		// instead of drawing an empty image.
		this.characterImg_.gameObject.SetActive(img != null);
		this.characterImg_.sprite = img;
	}

	// 名前情報.
	public void SetNameInfo( YaorozuData data )
	{
		Transform nameRoot = root_.Find("Name");
		// Delegates to the static overload so other panels with the same "Name" layout can share
		// it.
		MenuYaorozuDetailSet.SetNameInfo( nameRoot, data );
	}

	// Lv情報.
	public void SetLvInfo( MenuCharacterData data, bool isMenuSet )
	{
		Transform lvRoot = root_.Find("ParameterPlate/Parameter/Status/Lv");

		YaorozuStatus status = data.Data.StatusExtend.YaorozuStatus;

		TextMeshProUGUI textLv = lvRoot.Find("LvLayout/TextLv").GetComponent<TextMeshProUGUI>();
		textLv.text = status.Level.ToString();
		TextMeshProUGUI textMaxLv = lvRoot.Find("LvLayout/MaxLv").GetComponent<TextMeshProUGUI>();
		// MaxLv shows the master's minLimitLevel_, and OverlapLv shows how far LimitLevel exceeds
		// it, floored at 0. For example, LimitLevel 60 with minLimitLevel_ 50 gives "50" and "10",
		// and LimitLevel 40 gives "0".
		textMaxLv.text = status.masterData_.minLimitLevel_.ToString();
		int overlapLevel = Mathf.Max(status.LimitLevel - status.masterData_.minLimitLevel_, 0);
		TextMeshProUGUI textOverlapLv = lvRoot.Find("LvLayout/OverlapLv").GetComponent<TextMeshProUGUI>();
		textOverlapLv.text = overlapLevel.ToString();
		// Turns yellow once the stocked value reaches its limit.
		textOverlapLv.color = data.Data.StockedValue >= data.Data.LimitStockValue ? Color.yellow : Color.white;

		Transform expBar = lvRoot.Find("ExperienceValueBar00");
		Transform lineRoot = lvRoot.Find("Line");

		// Exactly one of the two is visible: the experience bar in the menu, the line elsewhere.
		expBar.gameObject.SetActive(isMenuSet);
		lineRoot.gameObject.SetActive(!isMenuSet);

		// メニューでのみ表示.
		if ( isMenuSet )
		{
			Slider current = expBar.Find("Bar/BarCurrent").GetComponent<Slider>();
			// The table is zero-based per level. The progress is experience above sum_ divided by
			// need_: Exp 1250, sum_ 1000 and need_ 500 give restCoutVal 250, a slider at 0.5 and a
			// text of "250".
			ExpTableMasterData curMaster = this.expMasterData_.values_[ status.Level - 1 ];
			int restCoutVal = data.Exp - curMaster.sum_;
			float value = ( (float)restCoutVal/(float)curMaster.need_);
			current.value = value;

			// 必要な経験値を表示.
			TextMeshProUGUI txtNeedExpCnt = expBar.Find("ExpLayout/RestCount").GetComponent<TextMeshProUGUI>();
			txtNeedExpCnt.text = (curMaster.need_ - restCoutVal).ToString();

			// レベルと限界突破レベルが同値であったら数値を固定する.
			if ( status.Level >= status.LimitLevel )
			{
				current.value = 1.0f;
				txtNeedExpCnt.text = "0";
			}
		}
	}

	// ステータス情報.
	public void SetStatusInfo( YaorozuData data )
	{
		Transform statusRoot = root_.Find("ParameterPlate/Parameter/Status");
		MenuYaorozuDetailSet.SetStatusInfo( statusRoot, data );
	}

	// 特技情報.
	public void SetSpecialInfo( YaorozuData data )
	{
		Transform specialRoot = root_.Find("ParameterPlate/Parameter/Special/PlateStatusMove01");
		TextMeshProUGUI txtDescription = specialRoot.Find("Space/TextDescription").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI txtSkillName = specialRoot.Find("PlateStatus/Body/TextSkillName").GetComponent<TextMeshProUGUI>();

		// Without a special command, both texts fall back to the blank wording keys.
		if(data.SpecialCommand != null)
		{
			txtDescription.text = data.SpecialCommand.Description;
			txtSkillName.text = data.SpecialCommand.Name;
		}
		else
		{
			txtDescription.text = MixedTextMasterData.GetValue("MenuBlankDescription");
			txtSkillName.text = MixedTextMasterData.GetValue("MenuBlankSpecial");
		}
	}

	// スキル情報.
	public void SetSkillInfo( YaorozuData data )
	{
		// The same count sizes skill_, so skill_[i] is paired with plate i. A null EquipCommand
		// entry gets the blank texts, its SP text hidden, and skill_[i].Setup(null), which hides
		// the icon.
		for ( int i = 0 ; i < EquipmentData.MaxEquipmentCount ; ++i )
		{
			Transform skillRoot = root_.Find("ParameterPlate/Parameter/Skill/PlateStatusMove" + string.Format("{0:d2}", i+1));
			TextMeshProUGUI txtDescription = skillRoot.Find("Space/TextDescription").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI txtSkillName = skillRoot.Find("PlateStatus/Body/TextSkillName").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI txtNeedPoint = skillRoot.Find("PlateStatus/Body/TextSp").GetComponent<TextMeshProUGUI>();

			SkillCommandData command = data.EquipCommand[i];
			if(command != null)
			{
				txtDescription.text = command.Description;
				txtSkillName.text = command.Name;
				txtNeedPoint.text = command.NeedPoint.ToString();
				txtNeedPoint.gameObject.SetActive( true );
			}
			else
			{
				txtDescription.text = MixedTextMasterData.GetValue("MenuBlankDescription");
				txtSkillName.text = MixedTextMasterData.GetValue("MenuBlankSkill");
				txtNeedPoint.gameObject.SetActive( false );
			}

			skill_[i].Setup( command );
		}
	}

	// 特性情報.
	public void SetAbilityInfo( YaorozuData data )
	{
		Transform abiRoot = root_.Find("ParameterPlate/Parameter/Ability");
		// Always fills exactly two ability plates from AllAbilityData[0] and [1].
		for(int i = 0; i < 2; ++i)
		{
			Transform abi = abiRoot.Find("PlateStatusMove" + string.Format("{0:d2}", i+1));
			TextMeshProUGUI txtDescription = abi.Find("Space/TextDescription").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI txtName = abi.Find("PlateStatus/Body/TextSkillName").GetComponent<TextMeshProUGUI>();

			AbilityData ability = data.AllAbilityData[i];
			if(ability != null)
			{
				txtName.text = ability.Name;
				txtDescription.text = ability.Description;
			}
			else
			{
				txtName.text = MixedTextMasterData.GetValue("MenuBlankAbility");
				txtDescription.text = MixedTextMasterData.GetValue("MenuBlankDescription");
			}
		}
	}

	/// <summary>
	/// Same effect as loading a null sprite: the portrait is hidden.
	/// </summary>
	public void ClearCharacterImage()
	{
		SetCharacterImage( null );
	}

	public static void SetNameInfo( Transform nameRoot, YaorozuData data )
	{
		TextMeshProUGUI nameText = nameRoot.Find("TextName").GetComponent<TextMeshProUGUI>();
		nameText.text = data.Name;

		Image elemetIcon = nameRoot.Find("ImageElement").GetComponent<Image>();

		elemetIcon.sprite = ResourceLoader.Load<Sprite>("UI/_Common/Textures/Icon/Element/IconElement" + data.Element,
			ResourceLoader.DataFolder.Root );

		TextMeshProUGUI txtTribe = nameRoot.Find("TypeLayout/TextType").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI txtRarity = nameRoot.Find("RareLayout/TextType").GetComponent<TextMeshProUGUI>();

		txtTribe.text = FixedSentenceUtility.GetTribeSentence(data.Tribe);
		txtRarity.text = FixedSentenceUtility.GetRaritySentence(data.Rarity);

		Transform nodeGrace = nameRoot.Find("GraceLayout/TextNumber");
		// The grace node is optional; layouts without it skip this part.
		if ( nodeGrace != null )
		{
			TextMeshProUGUI txtGrace = nodeGrace.GetComponent<TextMeshProUGUI>();
			// Clamped to 0–100, so 130 shows "100" and -5 shows "0".
			int grace = Mathf.Clamp( data.LikabilityGracePercent, 0, 100 );
			txtGrace.text = grace.ToString();
		}
	}

	public static void SetStatusInfo( Transform statusRoot, YaorozuData data )
	{
		YaorozuStatusExtend status = data.StatusExtend;

		// Each equipment total is shown as a sign plus its absolute value: -12 shows "－" and "12",
		// and 0 shows "＋" and "0".
		int hpEquip = status.TotalEquipmentHP();
		int stEquip = status.TotalEquipmentStrength();
		int spEquip = status.TotalEquipmentSP();
		int hitEquip = status.TotalEquipmentHitNum();

		//HP.
		Transform hpRoot = statusRoot.Find("Hp/PlateStatus00/Body/Layout");
		TextMeshProUGUI txtHp = hpRoot.Find("TextHp").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI hpPlus = hpRoot.Find("Plus").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI txtHpEquip = hpRoot.Find("TextHpEquip").GetComponent<TextMeshProUGUI>();

		txtHp.text = status.YaorozuStatus.Hp.ToString();
		hpPlus.text = GetSignText(hpEquip);
		txtHpEquip.text = Math.Abs(hpEquip).ToString();

		//ATK.
		Transform atkRoot = statusRoot.Find("Atk/PlateStatus00/Body/Layout");
		TextMeshProUGUI txtAtk = atkRoot.Find("TextAtk").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI atkPlus = atkRoot.Find("Plus").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI txtAtkEquip = atkRoot.Find("TextAtkEquip").GetComponent<TextMeshProUGUI>();

		txtAtk.text = status.YaorozuStatus.Strength.ToString();
		atkPlus.text = GetSignText(stEquip);
		txtAtkEquip.text = Math.Abs(stEquip).ToString();

		//SP.
		Transform spRoot = statusRoot.Find("Sp/PlateStatus00/Body/Layout");
		TextMeshProUGUI txtSp = spRoot.Find("TextSp").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI spPlus = spRoot.Find("Plus").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI txtSpEquip = spRoot.Find("TextSpEquip").GetComponent<TextMeshProUGUI>();
		txtSp.text = status.YaorozuStatus.Sp.ToString();
		spPlus.text = GetSignText(spEquip);
		txtSpEquip.text = Math.Abs(spEquip).ToString();

		//Hit.
		Transform hitRoot = statusRoot.Find("Hit/PlateStatus00/Body/Layout");
		TextMeshProUGUI txtHit = hitRoot.Find("TextHit").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI hitPlus = hitRoot.Find("Plus").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI txtHitEquip = hitRoot.Find("TextHitEquip").GetComponent<TextMeshProUGUI>();
		txtHit.text = status.YaorozuStatus.HitNum.ToString();
		hitPlus.text = GetSignText(hitEquip);
		txtHitEquip.text = Math.Abs(hitEquip).ToString();
    }

	private static string GetSignText(int val)
	{
		// Returns full-width plus and minus characters, with zero counted as positive.
		return (val >= 0) ? "＋" : "－";
	}
}
