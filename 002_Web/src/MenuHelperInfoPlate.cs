/*
 * Builds a plate that shows one helper character and its owner. The constructor instantiates the
 * cached object under the given parent, and Setup fills in the character icon, level, follow icon,
 * name, HP, attack, skills and abilities. Setup(UserData) builds a MenuHelperData from the
 * player's current helper and passes it to the other overload, which keeps it in data_. Icons are
 * loaded by coroutines hosted on the plate or the icon. Clicks call the action set through
 * RegisterClickAction, and a long press on the icon opens the shared detail view and hides it
 * again when it reports back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

/// <summary>
/// [仕様] プレイヤーの詳細プレートクラス.
/// </summary>
public class MenuHelperInfoPlate
{
    /********************************.
	*	定数・定義
	.********************************/
    #region 定数・定義
	#endregion
	
	
	/********************************.
	*	クラス定義
	.********************************/
	#region クラス定義
	#endregion
	
	
	/********************************.
	*	メンバ変数
	.********************************/
	#region メンバ変数
	/// <summary>
	/// 親.
	/// </summary>
	private GameObject object_ = null;

	/// <summary>
	/// 妖乙女.
	/// </summary>
	private GameObject chIcon_ = null;

	/// <summary>
	/// ボタン処理.
	/// </summary>
	private UnityAction action_ = null;

	/// <summary>
	/// ヘルパーデータ.
	/// </summary>
	private MenuHelperData data_ = null;
	
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/BattleSelect/Parts/HelpPlate");
	#endregion


	/********************************.
	*	プロパティ
	.********************************/
	#region プロパティ
	/// <summary>
	/// プレイヤーオブジェクト.
	/// </summary>
	public GameObject Object { get { return (object_); } }

	/// <summary>
	/// ヘルパーデータ プロパティ.
	/// </summary>
	public MenuHelperData Data { get { return (data_); } }
	#endregion
	

    /********************************.
	*	パブリック関数
	.********************************/
    #region パブリック関数
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public MenuHelperInfoPlate(Transform parent, string name)
	{
		// 表示オブジェクトの生成
		object_ = MenuInstantiateObject.Instantiate(parent, cacheObj_.I, name);

		action_ = null;

		// クリックコールバック設定
		ExButton button = object_.AddComponent<ExButton>();
		// Plate clicks are forwarded through ClickCallback, which does nothing until an action is
		// registered.
		button.onClick.AddListener(ClickCallback);
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(UserData userData)
	{
		// ユーザーデータ取得
		PlayerData player = userData.Player;
		// ヘルパーの妖乙女IDからキャラクターオブジェクト取得
		MenuCharacterData character = userData.YaorozuList.GetItemOrDefault(player.HelpYaorozuId);
		// 妖乙女がなかったら
		if(character == null)
		{
			// With no matching helper character, the plate and data_ keep their previous content.
			return;
		}
		// ヘルパーデータ生成
		MenuHelperData data = new MenuHelperData(player.PlayerId, player.Name, character, false);
		Setup(data, MenuYaorozuDetail.Mode.Default);
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(MenuHelperData data, MenuYaorozuDetail.Mode modeId)
	{
		// data_ is stored first so that a later long press opens the detail of the latest data.
		data_ = data;
		// ヘルパープレートの内容を最新状態にする
		Transform root = object_.transform.GetChild(0);

		//------------------.
		// 妖乙女アイコンセットアップ
		//------------------.
		Transform icCharaPos = root.Find("PosCharaIcon");
		RectTransform iconRect = icCharaPos as RectTransform;

		MenuCharacterData chData = data.CharacterData;

		// 妖乙女生成
		MenuInstantiateObject instObj = new MenuInstantiateObject(icCharaPos, CharaIconUtility.IconPrefab, "CharaIcon", iconRect.sizeDelta);
		// A new icon object is instantiated under PosCharaIcon on each call, sized to that anchor.
		chIcon_ = instObj.GetObject();

		// 同期(ロード完了するまで生成しない)
		MenuCoroutineComponent component = chIcon_.AddComponent<MenuCoroutineComponent>();
		// The icon image is set by a coroutine hosted on the icon itself.
		component.SetCoroutine(new MenuCoroutineFunc<Transform, YaorozuData>(MenuIconSetUtility.SetIconSync, chIcon_.transform, chData.Data));

		ExButton chButton = chIcon_.GetComponent<ExButton>();
		chButton.onClick.AddListener(ClickCallback);
		// The handler captures modeId, so the detail opens in the mode given to this Setup call.
		chButton.OnLongPress.AddListener(() =>
		{
			CreateDetail(modeId);
		}
		);

		// 親にいる時点でInteractableは他の仲間管理ボタンと同じなのでいじらない(まぜこぜ的に)
		CharaIconUtility.SetInteractableWithoutDisabled(chIcon_.transform, action_ != null);

		//------------------.
		// テキスト類のセットアップ
		//------------------.
		// Lv
		TextMeshProUGUI textLevel = root.Find("Lv/TextLvCount").GetComponent<TextMeshProUGUI>();
		textLevel.text = chData.Data.Level.ToString();

		// フォロー
		SetFollowIcon(root.Find("NameLayout/Followers"), data.Relation);

		// 名前
		TextMeshProUGUI textName = root.Find("NameLayout/Name/Text").GetComponent<TextMeshProUGUI>();
		textName.text = data.NickName;

		// HP と Atk
		int strength = 0;
		int hpValue = 0;
		foreach (EquipmentData equipment in chData.Data.EquipmentStatus)
		{
			if(equipment == null)continue;
			hpValue += equipment.Hp;
			strength += equipment.Strength;
		}
		
		// HP
		Transform hp = root.Find("Hp/Body");
		TextMeshProUGUI hpValueCount = hp.Find("TextHPCount").GetComponent<TextMeshProUGUI>();
		// The HP and attack texts show the character data's own Hp and Strength values.
		hpValueCount.text = chData.Data.Hp.ToString();

		// 攻撃力
		Transform atk = root.Find("Atk/Body");
		TextMeshProUGUI atkValueCount = atk.Find("TextAtkCount").GetComponent<TextMeshProUGUI>();
		atkValueCount.text = chData.Data.Strength.ToString();

		// スキル
		for (int i = 0; i < EquipmentData.MaxEquipmentCount; ++i)
		{
			// 0つめて調整
			string num = string.Format("{0:d2}", i);

			// Slot numbers have two digits, so i = 0 finds Skill00/Body and i = 3 finds
			// Skill03/Body. The plate needs one such child for each slot up to MaxEquipmentCount.
			Transform skill = root.Find("Skill"+num+"/Body");

			SkillCommandData skillData = chData.Data.EquipCommand[i];

			// スキルアイコンセットアップ
			component = object_.AddComponent<MenuCoroutineComponent>();
			// Each skill icon loads in its own coroutine on the plate object.
			component.SetCoroutine(new MenuCoroutineFunc<Transform, SkillCommandData>(SetSkillIcon, skill.Find("PosSkillIcon"), skillData));

			TextMeshProUGUI skName = skill.Find("TextSkillName").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI skPoint = skill.Find("TextSp").GetComponent<TextMeshProUGUI>();

			// An empty slot shows the blank-skill text and an SP of 0.
			skName.text = (skillData != null) ? skillData.Name : MixedTextMasterData.GetValue("MenuBlankSkill");
			skPoint.text = (skillData != null) ? skillData.NeedPoint.ToString() : 0.ToString();
		}

		// 特性
		for (int i = 0; i < 2; ++i)
		{
			// 0つめて調整
			string num = string.Format("{0:d2}", i);

			// 特性
			TextMeshProUGUI ability = root.Find("Ability"+num+"/Body/TextAbility"+num).GetComponent<TextMeshProUGUI>();
			// Only the first two abilities are shown, under Ability00 and Ability01; a null entry
			// shows the blank-ability text.
			AbilityData abilityData = chData.Data.AllAbilityData[i];

			if(abilityData != null)
			{
				ability.text = abilityData.Abbreviation;
			}
			else
			{
				ability.text = MixedTextMasterData.GetValue("MenuBlankAbility");
			}
		}
	}

	/// <summary>
	/// スキルアイコンセットアップ.
	/// </summary>
	private IEnumerator SetSkillIcon(Transform trans, SkillCommandData data)
	{
		// スキルアイコン生成(内包ヘルパープレートから生成しているので親のままでOK)
		RectTransform rt = trans as RectTransform;
		MenuInstantiateObject instObj = new MenuInstantiateObject(rt, SkillIconUtility.IconPrefab, "SkillIcon", rt.rect.size);
		GameObject iconObj = instObj.GetObject();
		// タップを阻害しないように
		foreach (Graphic gra in iconObj.GetComponentsInChildren<Graphic>(true))
		{
			// Turning off raycasts on every graphic, inactive ones included, lets taps pass
			// through the skill icon to the plate.
			gra.raycastTarget = false;
		}

		// データなしの時は非表示
		if(data == null)
		{
			iconObj.SetActive(false);
		}
		else
		{
			//--------------------.
			// 全体をマスクする
			//--------------------.
			SkillIconUtility.ImageBundle image = new SkillIconUtility.ImageBundle(iconObj.transform);
			// The icon stays transparent until its image is set, and is then given the icon color
			// read from the prefab bundle.
			image.iconImage_.color = Color.clear;
			iconObj.SetActive(true);

			MenuImageHolderData skillIcon = Singleton<MenuImageManager>.Instance.GetIconSkill(data.Element, data.ButtonType, MenuImageLoadType.Sync);
			// 取得してない場合
			if(!skillIcon.IsSetImage)
			{
				// The image may not be ready when it is requested, so the coroutine waits until it
				// is before setting the icon.
				yield return new WaitUntil(() => skillIcon.IsSetImage);
			}
			// セットアップ
			SkillIconUtility.SetIcon(iconObj.transform, skillIcon.Image);
			//--------------------.
			// アイコンのカラーをプレハブから持ってくる ←普通のアイコンの処理
			//--------------------.
			SkillIconUtility.ImageBundle defImg = SkillIconUtility.GetPrefabImageBundle();
			image.iconImage_.color = defImg.iconImage_.color;
		}

		yield return null;
	}

	/// <summary>
	/// 表示切替.
	/// </summary>
	public void SetActive(bool isActive)
	{
		object_.SetActive(isActive);
	}
	
	#endregion


	/********************************.
	*	プライベート関数
	.********************************/
	#region プライベート関数
	/// <summary>
	/// 詳細生成.
	/// </summary>
	private void CreateDetail(MenuYaorozuDetail.Mode modeId)
	{
		// data_ is null until a Setup with data has run, so a long press before that does nothing.
		if (data_ == null)
		{
			return;
		}

		// 妖乙女詳細の生成
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
		detail.Initialize(modeId);

		// 妖乙女データセットアップ
		detail.SetYaorozuData(data_.CharacterData);

		// 戻ってきてから削除したい処理
		SingletonBehaviour<MenuRoot>.Instance.StartCoroutine(DetailCoroutine());
	}

	/// <summary>
	/// 戻ってくる管理.
	/// </summary>
	private IEnumerator DetailCoroutine()
	{
		// This coroutine runs on MenuRoot rather than on the plate, and fetches the detail created
		// in CreateDetail.
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
		// 詳細を表示
		detail.SetActive(true);

		// 戻ってきたら妖乙女の詳細を削除する
		yield return new WaitUntil(() => detail.IsBack);

		// The back flag is cleared before hiding so the detail can report its next return.
		detail.ClearBackFlag();
		detail.SetActive(false);

		yield return null;
	}

	/// <summary>
	/// フォローアイコンセットアップ.
	/// </summary>
	private void SetFollowIcon(Transform root, MenuProperty.RelationType type)
	{
		// The Followers root needs IconFollow, IconFollower and IconFollowEX. All three are hidden
		// first, so at most one is shown.
		GameObject[] followIcons = new GameObject[3];
		followIcons[0] = root.Find("IconFollow").gameObject;
		followIcons[1] = root.Find("IconFollower").gameObject;
		followIcons[2] = root.Find("IconFollowEX").gameObject;

		// 非表示
		foreach (GameObject obj in followIcons)
		{
			obj.SetActive(false);
		}

		// A relation type not listed below leaves all three icons hidden.
		switch (type)
		{
			case MenuProperty.RelationType.FromMyselfToOther:
				// フォロー中
				followIcons[0].SetActive(true);
				break;

			case MenuProperty.RelationType.FromOtherToMyself:
				// フォロワー
				followIcons[1].SetActive(true);
				break;

			case MenuProperty.RelationType.EachOther:
				// two-way
				followIcons[2].SetActive(true);
				break;
		}
	}

	/// <summary>
	/// ボタン処理登録.
	/// </summary>
	public void RegisterClickAction(UnityAction action)
	{
		action_ = action;
	}

	/// <summary>
	/// クリックコールバック.
	/// </summary>
	private void ClickCallback()
	{
		// A null action makes a click do nothing.
		if (action_ == null)
		{
			return;
		}
		action_();
	}
	#endregion
}
