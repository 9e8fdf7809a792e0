/*
 * Debug overlay for battles. A restart button reloads a battle setup saved as local JSON and
 * starts a new game. Text HUDs under each ally and enemy show character, abnormal-state, ability
 * and skill text. Start creates a hidden holder, waits for the first frame where the battle and
 * its ruler are available to build both HUD sets, and rebuilds the enemy set whenever the wave
 * number changes. Update refreshes each label and moves it to the avatar's base position projected
 * through the field camera into this object's rect. In multi battles this object's own Text shows
 * the multi controller's string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Stores;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class BattleDebugCommon : SingletonBehaviour<BattleDebugCommon>
{
	[SerializeField]
	Button restartButton_;

	/// <summary>
	/// Serves both as the size of the dynamic OS font and as the fontSize of every HUD label.
	/// </summary>
	private static int FontSize = 24;

	/// <summary>
	/// Maps each avatar to its HUD label. Each rebuild replaces the whole map after destroying the
	/// old labels.
	/// </summary>
	Dictionary<BattleAvatar<BattleAvatarModel>, Text> avatarHuds_ = new Dictionary<BattleAvatar<BattleAvatarModel>, Text>();
	Dictionary<BattleAvatar<BattleAvatarModel>, Text> enemyHuds_ = new Dictionary<BattleAvatar<BattleAvatarModel>, Text>();
	/// <summary>
	/// Resolved lazily through CachedText and CachedRect, starting from this object's transform.
	/// </summary>
	CachedComponentFinder<Text> cachedText_ = new CachedComponentFinder<Text>("Text");
	CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>(string.Empty);

	#region QUERY
	public static BattleRuler<BattleAvatarModel> Ruler { get { return Battle.GetRuler(); } }

	public static bool RulerAvaiable { get { return Ruler != null && Ruler.Available; } }

	/// <summary>
	/// Both lists are the ruler's grouping relative to the Ally team; without an available ruler a
	/// new empty list is returned instead.
	/// </summary>
	public static List<BattleAvatar<BattleAvatarModel>> Allies { get { return RulerAvaiable ? Ruler.GetAllies(BattleInfo.Team.Ally) : new List<BattleAvatar<BattleAvatarModel>>(); } }

	public static List<BattleAvatar<BattleAvatarModel>> Enemies { get { return RulerAvaiable ? Ruler.GetEnemies(BattleInfo.Team.Ally) : new List<BattleAvatar<BattleAvatarModel>>(); } }
	#endregion

	#region MEMBER
	private Text CachedText { get { return cachedText_.GetComponent(transform); } }
	private RectTransform CachedRect { get { return cachedRect_.GetComponent(transform); } }

	private GameObject Hudholder { get; set; }
	#endregion

	#region MONOBEHAVIOUR

	void Start()
	{
		restartButton_.onClick.AddListener(() =>
		{
			DebugStart();
		});

		// 魔人HUD用のホルダー
		Hudholder = new GameObject("Hud");
		Hudholder.transform.SetParent(transform, false);
		// The holder starts inactive, so labels parented to it stay hidden while it remains
		// inactive.
		Hudholder.SetActive(false);

		// 戦闘が始まったら魔人情報のテキストHUDを生成したい
		var holder = this.UpdateAsObservable()
			.Where(_ => Battle.Available && Battle.Instance.Ruler.Available);

		// FirstOrDefault completes after the first qualifying frame, and IgnoreElements keeps only
		// that completion, where both HUD sets are built once. The availability check is repeated
		// because completion can also come from the stream ending without a value.
		holder
			.FirstOrDefault()
			.IgnoreElements()
			.Subscribe(_ => { }, () =>
			{
				if (Battle.Available && Battle.Instance.Ruler.Available)
				{
					CreateAllyHudText();
					CreateEnemyHudText();
				}
			});


		// DistinctUntilChanged lets the first wave number through as well, so the enemy HUDs are
		// also built on the first available frame.
		holder
			.Select(_ => Battle.Instance.Ruler.CurrentWaveNo)    // 現在のウェーブ番号を取得するストリーム
			.DistinctUntilChanged()    // CurrentWaveNoが変わった時だけ後に流れる
			.Subscribe(_ => CreateEnemyHudText());
	}

	void CreateAllyHudText()
	{
		// Destroys the previous labels before the map is replaced, so no old label stays under the
		// holder.
		if (avatarHuds_ != null)
		{
			foreach (var pair in avatarHuds_)
			{
				Destroy(pair.Value.gameObject);
			}
		}

		avatarHuds_ = new Dictionary<BattleAvatar<BattleAvatarModel>, Text>();

		var allies = Battle.Instance.Ruler.GetAllies(BattleInfo.Team.Ally);

		foreach (var ally in allies)
		{
			var text = CreateText("ally :" + ally.Data.Name);
			// Dictionary.Add throws on a duplicate key, so the ally list must hold each avatar
			// only once.
			avatarHuds_.Add(ally, text);
			text.transform.SetParent(Hudholder.transform, false);
		}
	}

	void CreateEnemyHudText()
	{
		if (enemyHuds_ != null)
		{
			foreach (var pair in enemyHuds_)
			{
				Destroy(pair.Value.gameObject);
			}
		}

		enemyHuds_ = new Dictionary<BattleAvatar<BattleAvatarModel>, Text>();

		// Takes the ruler's grouping for the Enemy team side.
		var enemies = Battle.Instance.Ruler.GetAllies(BattleInfo.Team.Enemy);

		foreach (var enemy in enemies)
		{
			var text = CreateText("enemy :" + enemy.Data.Name);
			enemyHuds_.Add(enemy, text);
			text.transform.SetParent(Hudholder.transform, false);
		}
	}

	void Update()
	{
		if (!Battle.Available || !Battle.Instance.Ruler.Available)
		{
			return;
		}

		// キャラは足元にUIを描画するのでオフセット指定
		var offset = new Vector2(0f, -20f);

		foreach (var pair in avatarHuds_)    // 味方の描画
		{
			UpdateAllyHudText(pair.Key, pair.Value);
			pair.Value.rectTransform.localPosition = CalcLocalPosition(pair.Key) + offset;
		}

		foreach (var pair in enemyHuds_)    // 敵の描画
		{
			UpdateEnemyHudText(pair.Key, pair.Value);
			pair.Value.rectTransform.localPosition = CalcLocalPosition(pair.Key) + offset;
		}

		// Keeps this object's own Text from catching pointer events.
		CachedText.raycastTarget = false;

		if (Battle.IsMultiBattle)
		{
			var multi = Battle.GetMultiController();
			if (multi)
			{
				CachedText.text = multi.ToString();
			}
		}
	}

	string CommonHudText(BattleAvatar<BattleAvatarModel> model)
	{
		StringBuilder strBldr = new StringBuilder();

		strBldr.AppendLine(model.Data.CharaData.ToString());
		strBldr.AppendLine(AbnormalText(model));
		strBldr.AppendLine(AbilityText(model));
		strBldr.AppendLine(SkillText(model));

		// TrimEnd removes the trailing line breaks added by AppendLine, including those left by
		// empty sections.
		return strBldr.ToString().TrimEnd('\r', '\n');
	}



	void UpdateAllyHudText(BattleAvatar<BattleAvatarModel> model, Text text)
	{
		StringBuilder strBldr = new StringBuilder();

		strBldr.AppendLine(CommonHudText(model));

		text.text = strBldr.ToString().TrimEnd('\r', '\n');
	}


	void UpdateEnemyHudText(BattleAvatar<BattleAvatarModel> model, Text text)
	{
		StringBuilder strBldr = new StringBuilder();

		strBldr.AppendLine(CommonHudText(model));
		// Enemies get an extra HP line after the common block.
		strBldr.AppendLine("HP : " + model.Hp);

		text.text = strBldr.ToString().TrimEnd('\r', '\n');
	}

	string AbnormalText(BattleAvatar<BattleAvatarModel> avatar)
	{
		StringBuilder strBldr = new StringBuilder();

		foreach (var abnormalState in avatar.Data.AbnormalControl.States)
		{
			// Every name is followed by a comma, the last one too; for example, two states give
			// "X,Y,".
			strBldr.Append(abnormalState.Data.Name + ",");
		}

		return strBldr.ToString();
	}

	string AbilityText(BattleAvatar<BattleAvatarModel> avatar)
	{
		return avatar.Data.AbilityController.ToString();

	}

	string SkillText(BattleAvatar<BattleAvatarModel> avatar)
	{
		StringBuilder strBldr = new StringBuilder();

		// Only BattleYaorozuData carries commands. Other data types, or a null command list, give
		// an empty string.
		var chara = avatar.Data as BattleYaorozuData;
		if (avatar == null || avatar.Data == null || chara == null || chara.Commands == null)
		{
			return string.Empty;
		}

		foreach (var cmd in chara.Commands)
		{
			if (cmd != null)
			{
				strBldr.AppendLine(cmd.ToString());
			}
		}

		return strBldr.ToString();

	}

	Text CreateText(string objectName)
	{
		var obj = new GameObject(objectName);
		var text = obj.AddComponent<Text>();
		text.font = Font.CreateDynamicFontFromOSFont("Arial", FontSize);
		text.fontSize = FontSize;
		// The label spans the full screen with a top-left pivot, so multi-line text grows right
		// and down from the placed point.
		text.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
		text.rectTransform.pivot = new Vector2(0, 1f);
		text.alignment = TextAnchor.UpperLeft;
		text.raycastTarget = false;

		return text;
	}

	Vector2 CalcLocalPosition(BattleAvatar<BattleAvatarModel> avatar)
	{
		var pos = Battle.Instance.FieldCamera.WorldToScreenPoint(avatar.Model.BasePosition);
		Vector2 localpos;

		// With a null camera the screen point is mapped as for an overlay canvas. The result is in
		// this object's local space, which is the space the HUD holder sits in.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(CachedRect, pos, null, out localpos);

		return localpos;
	}

	#endregion

	#region CALLBACK
	void DebugStart()
	{
		// The coroutine runs on the BattleDebugStay instance, so that object owns it rather than
		// this one.
		SingletonBehaviour<BattleDebugStay>.Instance.StartCoroutine(DebugLoad());
	}

	IEnumerator DebugLoad()
	{
		DontDestroyObjects.LoadIfNotExits();

		// The using block disposes the load handle when the coroutine leaves the block, including
		// the early exit taken when loading fails.
		using (var loadSync = SaveLoadUtility.LoadByLocal<BattleStartUpEditorData>(null, SaveLoadFormat.Json))
		{
			yield return loadSync;
			if (!loadSync.IsSucceed) yield break;

			var data = loadSync.Result;
			var party = new BattlePartyMemberData(new List<BattleCharacterData>(BattleStartUpPartySetting.GetPartyList(data.partyList_).ToArray()));

			// The fade-out finishes before StartGame receives the saved enemy group and party.
			yield return FadeManager.StartFade(FadeManager.FadeType.MENU_BATTLE_FADE_OUT);
			Battle.Instance.StartGame(BattleStartUpEditor.CREATE_BATTLE_TESTER_DATA(data.enemyGroupNo_), party, string.Empty, _ => { });
		}
	}
	#endregion
}
