/*
 * Builds and drives one character's command panel: its name, element icon, HP/SP bars, and one
 * button per vertical-layout slot. Slot 0 holds a combined basic/special button. Every later slot
 * holds a skill button, or a placeholder when the character has fewer skills than slots.
 * CommandButtons follows that slot order, and GetCommandEnable, Update and SetCommandInputEnable
 * all index into it by position. BattleSpecialCommand takes over the slot 0 button: a tap requests
 * the basic command, and a long press followed by an upward flick requests the special. Every
 * request goes through the static RequestAction to the ally action phase. A shared
 * BattleCommandInfo shows command details during long presses.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class BattleCommandTab
{
	/// <summary>
	/// キャラクター行動ボタン情報を保持するクラス.
	/// </summary>
	public class CommandButton
	{
		/// <summary> ボタン. </summary>
		public readonly Button button_;
		/// <summary> アニメータ. </summary>
		public readonly Animator animator_;
		/// <summary> コマンド. </summary>
		public readonly CommandData command_;

		/// <summary> 使用可能か? </summary>
		public bool Enable { get; set; }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="button"></param>
		/// <param name="command"></param>
		public CommandButton(Button button, CommandData command)
		{
			button_ = button;
			animator_ = button.GetComponent<Animator>();
			command_ = command;
			// Starting at true means the first Update that finds the command unusable sets
			// "IsDisable" on the animator. Update only touches the animator when this flag
			// changes.
			Enable = true;
		}
	}
	/// <summary>
	/// ゲージに文字がついたゲージを保持。
	/// </summary>
	public class TextBar
	{
		/// <summary> 現在値ゲージ. </summary>
		public readonly GradualBar currentBar_;

		/// <summary> 減少値ゲージ. </summary>
		public readonly GradualBar damageBar_;

		/// <summary> テキスト. </summary>
		public readonly TextMeshProUGUI text_;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="currentValue"></param>
		/// <param name="maxValue"></param>
		public TextBar(Transform transform, int currentValue, int maxValue)
		{
			// The first bar follows the live value. The second keeps the previous value until
			// SyncBothGauge, so the gap between them shows the recent loss.
			currentBar_ = transform.GetChildComponent<GradualBar>("BarGauge1st");
			damageBar_ = transform.GetChildComponent<GradualBar>("BarGauge2nd");
			text_ = transform.GetComponentInChildren<TextMeshProUGUI>();
			currentBar_.Initialize(currentValue, maxValue, Interp.Type.EaseOut, false);
			damageBar_.Initialize(currentValue, maxValue, Interp.Type.EaseOut, false);
			// The label follows the first bar's animated value, truncated to an integer. It is
			// only rewritten when that integer changes; while the bar eases from 80.9 to 80.2, the
			// label stays "80". The subscription lives as long as the label's GameObject.
			currentBar_.OnValueChangedAsObservable()
				.Select(x => (int)x)
				.DistinctUntilChanged()
				.Where(x => text_ != null)
				.Subscribe(x => text_.text = x.ToString())
				.AddTo(text_.gameObject);
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="value"></param>
		public void Update(int value)
		{
			// Only the first bar moves here; the second stays put until SyncBothGauge.
			currentBar_.SetAnimValue(value);
		}

		/// <summary>
		/// ゲージを最終値に一致させる。
		/// </summary>
		public void SyncBothGauge()
		{
			if (currentBar_.DestValue != damageBar_.DestValue)
			{
				// This starts the second bar animating toward the first bar's target, closing the
				// gap. It is skipped when both already share a destination.
				damageBar_.SetAnimValue(currentBar_.DestValue);
			}
		}
	}

	/// <summary> 自分のコマンドであることの印. </summary>
	private Transform commandTransform_;
	/// <summary> 行動フェイズのプロパティ. </summary>
	private AllyActionPhase<BattleAvatarModel> cachedAllyActionPhase_;
	/// <summary> 属性画像. </summary>
	private CachedComponentFinder<Image> cachedCharaElementImage_ = new CachedComponentFinder<Image>(GetTransformPath("Element/ElementImage"));

	public BattleCommandTab(BattleAvatar<BattleAvatarModel> owner, Transform charaTransform, BattleCommandInfo commandInfo)
	{
		// Owner holds the avatar cast to BattleYaorozuAvatar. The rest of the constructor reads
		// Owner.Data, so callers must pass that type.
		Owner = owner as BattleYaorozuAvatar<BattleAvatarModel>;
		CommandInfo = commandInfo;
		commandTransform_ = charaTransform;
		CommandButtons = new List<CommandButton>();

		var charaNameText = commandTransform_.Find(GetTransformPath("TextChaName")).GetComponent<TMPro.TextMeshProUGUI>();
		charaNameText.text = owner.Data.NickName;
		CharaElementImage.sprite = ResourceLoader.Load<Sprite>("Element/IconElement{0}".Formats(Owner.Data.Element), ResourceLoader.DataFolder.IconSprite);

		//基礎攻撃ボタンの取得
		var verticalLayout = commandTransform_.Find(GetTransformPath("VerticalLayout"));
		{
			var basicCommand = owner.Data.CharaData.BasicCommand;
			// Layout child 0 always holds the basic attack button. Its prefab is chosen by the
			// basic command's element.
			var parent = verticalLayout.GetChild(0);

			var basicButton = InstantiateButton("BtnCommandAtk/BtnCommandAtk" + basicCommand.Element, parent);
			// The special command is wired onto this same button in BattleSpecialCommand. Its
			// long-press-up listener is registered before the reset to "Normal" added next, so it
			// runs first.
			SpecialCommand = new BattleSpecialCommand(Owner, basicButton, CommandInfo);
			basicButton.OnLongPressUp.AddListener(() => OnLongPressUpAddAction(basicButton));
			CommandButtons.Add(new CommandButton(basicButton, basicCommand));
		}

		// Each remaining layout child gets one skill button. The skill index lags the slot index
		// by one because slot 0 is the basic button.
		var skillButtonIndex = 1;
		var skillNumIndex = 0;
		while (skillButtonIndex < verticalLayout.childCount)
		{
			var charaData = owner.Data as BattleYaorozuData;

			// Slots beyond the character's skill count get null here. They then use the
			// "BtnCommandSkillNull" prefab, and SetSkillButtonParam leaves them unwired. For
			// example, three skill slots with two skills leaves the last slot empty.
			var skill = charaData.Commands.GetElementAtOrDefault(skillNumIndex);

			var skillButtonName = skill == null ? "BtnCommandSkillNull" : "BtnCommandSkill{0}{1}".Formats(skill.Data.ButtonType, skill.Data.Element);
			var skillButton = InstantiateButton("BtnCommandSkill/" + skillButtonName, verticalLayout.GetChild(skillButtonIndex));
			SetSkillButtonParam(skillButton, skill);
			skillButton.OnLongPressUp.AddListener(() => OnLongPressUpAddAction(skillButton));
			CommandButtons.Add(new CommandButton(skillButton, skill.GetDataOrDefault()));

			skillButtonIndex++;
			skillNumIndex++;
		}

		// Both bars start at the owner's current values, so nothing animates on the first frame.
		HpGauge = new TextBar(commandTransform_.Find(GetTransformPath("BarHpSpPlayerHp/Top")), Owner.Hp, Owner.MaxHp);
		SpGauge = new TextBar(commandTransform_.Find(GetTransformPath("BarHpSpPlayerSp/Top")), Owner.Sp, Owner.MaxSp);
	}

	/// <summary> ゲージ: 体力. </summary>
	public TextBar HpGauge { get; private set; }
	/// <summary> ゲージ: スキル. </summary>
	public TextBar SpGauge { get; private set; }
	/// <summary> スペシャルコマンドの情報. </summary>
	private BattleSpecialCommand SpecialCommand { get; set; }
	/// <summary> Specialになった時のエフェクト(コンボ表示)の発生地点を取得する。 </summary>
	public Vector2 ComboEffectPos
	{
		get { return SpecialCommand.ComboEffectPos; }
	}

	/// <summary> キャラクターコマンドパネル正のボタン. </summary>
	private List<CommandButton> CommandButtons { get; set; }
	/// <summary> 所持者. </summary>
	public BattleYaorozuAvatar<BattleAvatarModel> Owner { get; private set; }
	/// <summary> コマンド情報. </summary>
	private BattleCommandInfo CommandInfo { get; set; }

	/// <summary> クールダウン用アイコンマスク. </summary>
	private Image IconMask { get; set; }

	/// <summary> 属性画像. </summary>
	private Image CharaElementImage
	{
		get { return cachedCharaElementImage_.GetComponent(commandTransform_); }
	}

	/// <summary>
	/// コマンドパネル内のトランスフォームのパスを取得する.
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	private static string GetTransformPath(string path)
	{
		// This is static because the cachedCharaElementImage_ field initializer calls it before
		// any instance exists. For example, "Element/ElementImage" becomes
		// "ChaCommandGroup/Plate/Element/ElementImage".
		return "ChaCommandGroup/Plate/" + path;
	}
	/// <summary>
	/// コマンドが選択可能か
	/// </summary>
	/// <param name="user"></param>
	/// <returns></returns>
	private bool GetButtonInteractable(BattleAvatar<BattleAvatarModel> user)
	{
		// Outside an available battle, buttons are always interactable.
		if (!Battle.Available)
		{
			return true;
		}

		if (!BattleTutorialManager.IsCommandInputEnable)
		{
			return false;
		}

		// 行動フェイズや、そのキャラが選択可能でなければボタン押下めればならない。
		var battle = Battle.GetRuler();
		var actionPhase = cachedAllyActionPhase_ ?? (cachedAllyActionPhase_ = battle.GetPhaseController<AllyActionPhase<BattleAvatarModel>>(BattleInfo.Phase.AllyAction));
		// Returns interactable when there is no ally action phase, and otherwise only while the
		// phase does not report IsWatingAction for this user.
		return actionPhase == null || !actionPhase.IsWatingAction(user);
	}

	/// <summary>
	/// コマンドの押したボタンの情報をもとに選択する。（予約データが作られる）
	/// </summary>
	/// <param name="user">コマンド発生元</param>
	/// <param name="command">コマンドデータ</param>
	public static void RequestAction(BattleAvatar<BattleAvatarModel> user, BattleCommandData command)
	{
		if (!Battle.Available)
		{
			return;
		}

		// There is no null check on the phase here, so this must only be called while the ally
		// action phase exists.
		var battle = SingletonBehaviour<Battle>.Instance.Ruler;
		var actionPhase = battle.GetPhaseController<AllyActionPhase<BattleAvatarModel>>(BattleInfo.Phase.AllyAction);

		actionPhase.RequestAction(user, command);
	}

	private ExButton InstantiateButton(string path, Transform parent)
	{
		// Loads a prefab from "Btn/" in the BattleUI folder under the given slot. It returns the
		// first ExButton on the prefab or its children.
		var button = ResourceLoader.LoadAndInstantiate<GameObject>("Btn/{0}".Formats(path), ResourceLoader.DataFolder.BattleUI, parent);
		return button.GetComponentInChildren<ExButton>();
	}

	/// <summary>
	/// ボタンにテキスト情報をセットする。
	/// </summary>
	/// <param name="button">操作ボタン</param>
	/// <param name="skill">スキル情報</param>
	private void SetSkillButtonParam(ExButton button, BattleCommandData skill)
	{
		// Placeholder slots have no skill, so they get no text, sound or listeners.
		if (button == null || skill == null) return;
		//名前、SP消費
		var skillName = button.transform.Find("Normal/VerticalLayout/TextSkillName");
		skillName.GetComponent<TextMeshProUGUI>().text = SkillCommandData.SkillNameForSkillButton(skill.Data.Name);
		var spCost = button.transform.Find("Normal/VerticalLayout/TextSpGroup/TextSpCost");
		// The button's own sound is turned off so that only a real tap plays the skill sound
		// below.
		button.SetButtonSE(ExButton.SEType.None);
		spCost.GetComponent<TextMeshProUGUI>().text = skill.Data.NeedPoint.ToString();
		button.onClick.AddListener(
			() =>
			{
				// onClick also fires on release after a long press. IsLongPress tells the two
				// apart, and resetting "Clicked" keeps a pending click animation from playing
				// later.
				if (!button.IsLongPress)
				{
					AudioManager.PlaySe(Se.SSkilltap);
					RequestAction(Owner, skill);
				}
				else
				{
					button.animator.ResetTrigger("Clicked");
				}
			});
		// A long press shows the command's details, and releasing hides them.
		button.OnLongPress.AddListener(
			() => CommandInfo.Show(Owner, button, skill.Data));
		button.OnLongPressUp.AddListener(
			() => CommandInfo.Hide());
	}

	/// <summary>
	/// コマンドの使用可能状態.
	/// </summary>
	/// <param name="buttonNo"></param>
	/// <returns></returns>
	private bool GetCommandEnable(int buttonNo)
	{
		// These checks apply to every button: the owner can act, input is allowed, and at least
		// one enemy is alive.
		var canEnable = Owner.IsActable
			&& GetButtonInteractable(Owner) && Battle.GetRuler().HasSurvivor(BattleInfo.Team.Enemy);

		// Slot 0 skips the seal and cost checks. For skills, an Sp of 20 against a needed point of
		// 30 from GetNeedPoint disables the button. Placeholder slots with a null command are
		// always disabled.
		if (buttonNo > 0)   //スペシャルと通常攻撃はSPが足りなくても使用可
		{
			canEnable &= !Owner.IsSealedSkill;
			var command = CommandButtons[buttonNo].command_;
			canEnable &= command != null && !(Owner.Sp < Owner.GetNeedPoint(command.NeedPoint));
		}

		return canEnable;
	}

	/// <summary>
	/// コマンド破壊
	/// </summary>
	public void Destroy()
	{
		// The list is cleared first so a later Update does nothing. The loaded prefabs are then
		// removed from each slot.
		CommandButtons.Clear();

		var verticalLayout = commandTransform_.Find(GetTransformPath("VerticalLayout"));
		//Resourceからロードとアンロードは1:1でやらないとエラーでる。
		foreach (Transform trans in verticalLayout)
		{
			if (trans.childCount > 0)
			{
				var child = trans.GetChild(0);
				// Detaching removes the child from the hierarchy at once, because Destroy only
				// takes effect at the end of the frame.
				child.SetParent(null);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		for (int i = 0; i < CommandButtons.Count; ++i)
		{
			var commandButton = CommandButtons[i];

			// The index i matches CommandButtons order, which GetCommandEnable relies on to treat
			// slot 0 differently.
			var isEnable = GetCommandEnable(i);
			commandButton.button_.interactable = isEnable;

			// The animator flag is only written when usability changes, so its transition is not
			// retriggered every frame.
			if (commandButton.Enable != isEnable)
				commandButton.animator_.SetBool("IsDisable", !isEnable);

			commandButton.Enable = isEnable;
		}
	}

	/// <summary>
	/// ゲージの更新.
	/// </summary>
	public void UpdateGauge()
	{
		HpGauge.Update(Owner.Hp);
		SpGauge.Update(Owner.Sp);
		SpecialCommand.UpdateGauge();
	}

	/// <summary>
	/// ダメージゲージを同期させる.
	/// </summary>
	public void SyncDamageGauge()
	{
		HpGauge.SyncBothGauge();
		SpGauge.SyncBothGauge();
	}

	/// <summary>
	/// ボタンの入力可能を反映する.
	/// </summary>
	/// <param name="type"></param>
	/// <param name="enable"></param>
	public void SetCommandInputEnable(AllyCommandInputType type, bool enable)
	{
		// The Skill1, Skill2 and All cases index slots 1 and 2, so they also require at least
		// three buttons.
		if (CommandButtons.Count <= 0)
		{
			return;
		}

		switch (type)
		{
			case AllyCommandInputType.Basic:
				SpecialCommand.InputBasicCommandEnable = enable;
				// Slot 0 stays enabled while either its basic or its special input is allowed. For
				// example, basic false and special true keeps it enabled.
				CommandButtons[0].button_.enabled = SpecialCommand.InputBasicCommandEnable || SpecialCommand.InputSpecialCommandEnable;
				break;
			case AllyCommandInputType.Skill1:
				CommandButtons[1].button_.enabled = enable;
				break;
			case AllyCommandInputType.Skill2:
				CommandButtons[2].button_.enabled = enable;
				break;
			case AllyCommandInputType.Special:
				SpecialCommand.InputSpecialCommandEnable = enable;
				break;
			case AllyCommandInputType.All:
				CommandButtons[1].button_.enabled = enable;
				CommandButtons[2].button_.enabled = enable;
				SpecialCommand.InputBasicCommandEnable = enable;
				SpecialCommand.InputSpecialCommandEnable = enable;
				break;
			default:
				break;
		}
		// This is reapplied after every case, so turning special input off through the Special
		// case also updates slot 0.
		CommandButtons[0].button_.enabled = SpecialCommand.InputBasicCommandEnable || SpecialCommand.InputSpecialCommandEnable;
	}

	/// <summary>
	/// スペシャルコマンドの足元にある矢印アイコンが表示されているか.
	/// </summary>
	/// <returns></returns>
	public bool IsShowSpecialCommandArrow()
	{
		return SpecialCommand.IsShowSpecialCommandArrow;
	}

	/// <summary>
	/// 長押し解除時
	/// ノーマル状態に戻す。
	/// </summary>
	/// <param name="button"></param>
	private void OnLongPressUpAddAction(ExButton button)
	{
		//設定がない場合戻さない。
		if (button.animator == null)
		{
			return;
		}

		// A long press leaves the button in its pressed look, so releasing forces it back to the
		// "Normal" state.
		button.animator.Play("Normal");
	}
}

/// <summary>
/// Runs the slot 0 button. A tap requests the basic command. A long press shows the special's
/// details. Releasing after an upward drag longer than SpecialButtonFlickDistance requests the
/// special, but only with full special mana and no seal. UpdateGauge and a per-frame subscription
/// keep the gauge, the glow effect and the seal overlay current.
/// </summary>
public class BattleSpecialCommand
{
	public BattleSpecialCommand(BattleAvatar<BattleAvatarModel> owner, ExButton button, BattleCommandInfo commandInfo)
	{
		Owner = owner;
		InputBasicCommandEnable = true;
		InputSpecialCommandEnable = true;
		// The long-press threshold for this button comes from battle parameters rather than the
		// button's default.
		button.LongPressSecond = BattleParameter.Param.SpecialButtonLongPressSecond;
		var specialEffect = button.transform.Find("Normal/Special").gameObject;
		arrowEffect_ = button.transform.Find("Normal/Special/Arrow").gameObject;
		arrowEffect_.SetActive(false);
		// The glow and the arrow start hidden. The AllyAction subscription below turns them on
		// once the special is usable.
		specialEffect.SetActive(false);
		button.SetButtonSE(ExButton.SEType.None);
		button.onClick.AddListener(() =>
		{
			// With basic input disabled, a tap does nothing at all, not even the "Clicked" reset.
			if (InputBasicCommandEnable)
			{
				if (!button.IsLongPress)
				{
					AudioManager.PlaySe(Se.SFighttap);
					BattleCommandTab.RequestAction(Owner, Owner.Data.BasicCommand);
				}
				else
				{
					button.animator.ResetTrigger("Clicked");
				}
			}
		});
		SetSpecialCommandButton((owner.Data as BattleYaorozuData).SpecialCommand, button, commandInfo);

		Gauge = button.transform.GetComponentInChildren<GradualBar>();
		// The gauge runs linearly from 0 to the owner's maximum special mana. It starts empty and
		// UpdateGauge animates it up to the current value.
		Gauge.Initialize(0f, Owner.MaxSpecialMana, Interp.Type.Linear, false);
		defaultGaugeColor_ = Gauge.ImageColor;

		specialManaValue_ = Owner.Data.Status.SpecialMana;
		// Runs every frame of the gauge object, but only during the AllyAction phase. The glow
		// shows when the owner can act, mana is full and the special is not sealed. The arrow
		// additionally needs an ongoing long press with special input allowed.
		Gauge.UpdateAsObservable()
			.Where(_ => Battle.GetRuler() != null)
			.Select(_ => Battle.GetRuler().CurrentPhase)
			.Where(x => x == BattleInfo.Phase.AllyAction)
			.Subscribe(_ =>
			{
				var isActive = Owner.IsActable
					&& IsActableSpecialCommand
					&& !IsSealedSpecial();
				specialEffect.SetActive(isActive);
				arrowEffect_.SetActive(isActive && button.IsLongPress && InputSpecialCommandEnable);
			});

		var icon = button.transform.GetChildComponent<Image>("Normal/ChaIconMask/ChaIconImage");
		icon.sprite = ResourceLoader.Load<Sprite>(Owner.Data.MasterData.id_, ResourceLoader.DataFolder.ChaIcon);

		sealedSpecial_ = button.transform.Find("Normal/Gauge/Sealed/SealedSpecial").gameObject;
		sealedSpecial_.SetActive(false);
		sealedImage_ = sealedSpecial_.GetComponent<Image>();
		// The seal overlay sits on top of the button, so it must not catch presses.
		sealedImage_.raycastTarget = false;
	}

	/// <summary> 使用者. </summary>
	private BattleAvatar<BattleAvatarModel> Owner { get; set; }
	/// <summary> 状態を封印を示す. </summary>
	private GameObject sealedSpecial_;
	/// <summary> Specialがつかえるかの判定画像. </summary>
	private Image sealedImage_;
	/// <summary> ゲージ. </summary>
	private GradualBar Gauge { get; set; }
	/// <summary> Specialになった時のエフェクト(コンボ表示)の発生地点を取得する。 </summary>
	public Vector2 ComboEffectPos
	{
		get { return sealedImage_.transform.position; }
	}

	/// <summary> SpecialCommandボタン押下時にループ音を鳴らす為のハンドル </summary>
	private AudioSource specialCommandLoopSe_;

	/// <summary> SpecialCommandを入力可能か. </summary>
	private bool IsActableSpecialCommand
	{
		// The special becomes usable only when mana is at or above the maximum, for example 100 of
		// 100.
		get { return Owner.SpecialMana >= Owner.MaxSpecialMana; }
	}
	/// <summary> basicButton入力可能 </summary>
	public bool InputBasicCommandEnable { get; set; }
	/// <summary> SpecialButtonボタン入力可能 </summary>
	public bool InputSpecialCommandEnable { get; set; }

	/// <summary>
	/// This is the mana value the gauge animates toward. UpdateGauge stops refreshing it while the
	/// special is sealed, so the gauge freezes at its last unsealed amount.
	/// </summary>
	private int specialManaValue_;
	/// <summary> Specialボタンゲージの色. </summary>
	private readonly Color defaultGaugeColor_;

	private GameObject arrowEffect_;

	/// <summary> スペシャルコマンドの足元にある矢印アイコンが表示されているか. </summary>
	public bool IsShowSpecialCommandArrow
	{
		get { return arrowEffect_ != null && arrowEffect_.activeSelf; }
	}

	/// <summary>
	/// スペシャルコマンド格納.
	/// </summary>
	/// <param name="special"></param>
	/// <param name="button"></param>
	private void SetSpecialCommandButton(BattleCommandData special, ExButton button, BattleCommandInfo commandInfo)
	{
		// Both listeners share pressPoint through the closure. It is only refreshed when a long
		// press starts with special input allowed.
		Vector3 pressPoint = default(Vector3);

		button.OnLongPress.AddListener(() =>
		{
			if (InputSpecialCommandEnable)
			{
				pressPoint = SingletonBehaviour<Battle>.Instance.MenuCamera.ScreenToWorldPoint(Input.mousePosition);
				if (IsActableSpecialCommand && !IsSealedSpecial())
				{
					// The looping sound only starts when the special could actually fire on
					// release.
					specialCommandLoopSe_ = AudioManager.PlayLoopSe(Se.SSpeciallongtap);
				}

				// Details are shown even when mana is not full, so the player can inspect the
				// special at any time.
				commandInfo.Show(Owner, button, special.Data as SkillCommandData);
			}
		}
		);
		button.OnLongPressUp.AddListener(() =>
		{
			var releasePoint = SingletonBehaviour<Battle>.Instance.MenuCamera.ScreenToWorldPoint(Input.mousePosition);
			var distance = Vector3.Distance(pressPoint, releasePoint);
			// rad is positive only when the release is above the press point. For example, a drag
			// with dx = -1 and dy = 1 gives about 2.36 and passes, while any downward drag fails.
			var rad = Mathf.Atan2(releasePoint.y - pressPoint.y, releasePoint.x - pressPoint.x);
			// The loop sound is stopped on every release, whether or not the special fires.
			AudioManager.StopLoopSe(specialCommandLoopSe_);
			specialCommandLoopSe_ = null;
			if (IsActableSpecialCommand && distance > BattleParameter.Param.SpecialButtonFlickDistance
				&& rad > 0 && !IsSealedSpecial())
			{
				AudioManager.PlaySe(Se.SSpecialdecide);
				BattleCommandTab.RequestAction(Owner, special);
			}

			commandInfo.Hide();
		}
		);
	}

	/// <summary>
	/// ゲージの更新.
	/// </summary>
	public void UpdateGauge()
	{
		// While sealed, the overlay shows, the gauge turns gray and keeps its last unsealed value.
		// Once unsealed, it resumes following the owner's special mana.
		var isActive = IsSealedSpecial();
		if (sealedSpecial_ != null && sealedSpecial_.activeSelf != isActive)
		{
			sealedSpecial_.SetActive(isActive);
		}

		if (!isActive)
		{
			specialManaValue_ = Owner.Data.Status.SpecialMana;
		}
		Gauge.ImageColor = (!IsSealedSpecial()) ? defaultGaugeColor_ : Color.gray;
		Gauge.SetAnimValue(specialManaValue_);
		// The seal overlay's fill mirrors the gauge's current value.
		sealedImage_.fillAmount = Gauge.Value;
	}

	/// <summary>
	/// スペシャルが封印されているかを返す.
	/// </summary>
	/// <returns></returns>
	private bool IsSealedSpecial()
	{
		var returnValue = false;
		// Owners that are not BattleYaorozuAvatar are never treated as sealed.
		var ally = Owner as BattleYaorozuAvatar<BattleAvatarModel>;

		if (ally != null)
		{
			returnValue = ally.IsSealedSpecial;
		}

		return returnValue;
	}
}
