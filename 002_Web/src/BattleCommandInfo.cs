/*
 * Shows a floating detail panel for one battle command, with its name, description, cost and total
 * hit count. There are two variants: one for ordinary skills and one for the special command. Show
 * places the panel next to the pressed button and picks the variant. It only fills the text and
 * fires "In" when that variant's Animator is in "Out" or "Hide". Hide fires "Out" on whichever
 * panels are in "In" or "Show". Every text field is looked up under its panel's transform, so the
 * same relative path can name different objects in each panel.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コマンド情報.
/// </summary>
public class BattleCommandInfo : MonoBehaviour
{
	/// <summary> 自身のトランスフォームを保持しておく. </summary>
	private CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>(string.Empty);
	/// <summary> スキル情報トランスフォーム. </summary>
	private ObjectInstantiator<Animator> cachedSkillInfo_ = new ObjectInstantiator<Animator>(
		"SkillInfo/SkillInfo",
		ResourceLoader.DataFolder.BattleUI);
	/// <summary> スペシャル情報トランスフォーム. </summary>
	private ObjectInstantiator<Animator> cachedSpecialInfo_ = new ObjectInstantiator<Animator>(
		"SpecialInfo/SpecialInfo",
		ResourceLoader.DataFolder.BattleUI);
	/// <summary> スキル名. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSkillName_ = new CachedComponentFinder<TextMeshProUGUI>("SkillName/Text");
	public CachedComponentFinder<TextMeshProUGUI> CachedSkillName_
	{
		get { return cachedSkillName_; }
		set { cachedSkillName_ = value; }
	}
	/// <summary> スペシャル名. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSpecialName_ = new CachedComponentFinder<TextMeshProUGUI>("Name/Text");
	/// <summary> 説明. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSkillDesctiption_ = new CachedComponentFinder<TextMeshProUGUI>("Info/Text");
	/// <summary> 説明. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSpecialDesctiption_ = new CachedComponentFinder<TextMeshProUGUI>("Info/Text");

	/// <summary> SP. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSpValue_ = new CachedComponentFinder<TextMeshProUGUI>("SPFrame/PlateStatus00/Body/Text");
	/// <summary> マナ. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSpecialManaValue_ = new CachedComponentFinder<TextMeshProUGUI>("SpecialFrame/PlateStatus00/Body/TextLayout/Count");
	/// <summary> 攻撃回数. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSkillHitValue_ = new CachedComponentFinder<TextMeshProUGUI>("HitFrame/PlateStatus00/Body/Text");
	/// <summary> 攻撃回数. </summary>
	private CachedComponentFinder<TextMeshProUGUI> cachedSpecialHitValue_ = new CachedComponentFinder<TextMeshProUGUI>("HitFrame/PlateStatus00/Body/Text");

	/// <summary> 自身のトランスフォーム. </summary>
	private RectTransform Rect
	{
		// The empty path means this finder is resolved relative to this object's own transform.
		get { return cachedRect_.GetComponent(transform); }
	}

	/// <summary> スキル情報トランスフォーム. </summary>
	private Transform SkillInfo
	{
		get { return cachedSkillInfo_.I(transform).transform; }
	}
	/// <summary> スペシャル情報トランスフォーム. </summary>
	private Transform SpecialInfo
	{
		get { return cachedSpecialInfo_.I(transform).transform; }
	}

	private Animator SkillInfoAnimator
	{
		get { return cachedSkillInfo_.I(transform); }
	}

	private Animator SpecialInfoAnimator
	{
		get { return cachedSpecialInfo_.I(transform); }
	}

	private TextMeshProUGUI SkillName
	{
		get { return CachedSkillName_.GetComponent(SkillInfo); }
	}

	private TextMeshProUGUI SpecialName
	{
		get { return cachedSpecialName_.GetComponent(SpecialInfo); }
	}

	private TextMeshProUGUI SkillDesctiption
	{
		get { return cachedSkillDesctiption_.GetComponent(SkillInfo); }
	}
	private TextMeshProUGUI SpecialDesctiption
	{
		get { return cachedSpecialDesctiption_.GetComponent(SpecialInfo); }
	}

	private TextMeshProUGUI SpValue
	{
		get { return cachedSpValue_.GetComponent(SkillInfo); }
	}

	private TextMeshProUGUI SpecialManaValue
	{
		get { return cachedSpecialManaValue_.GetComponent(SpecialInfo); }
	}

	private TextMeshProUGUI SkillHitValue
	{
		get { return cachedSkillHitValue_.GetComponent(SkillInfo); }
	}

	private TextMeshProUGUI SpecialHitValue
	{
		get { return cachedSpecialHitValue_.GetComponent(SpecialInfo); }
	}

	/// <summary>
	/// 表示する.
	/// </summary>
	/// <param name="owner"></param>
	/// <param name="button"></param>
	/// <param name="command"></param>
	public void Show(BattleAvatar<BattleAvatarModel> owner, Button button, CommandData command)
	{
		bool isSpecial = command.CommandType == CommandProperty.CommandType.Special;
		// The offset uses the height of the button's parent, not the button itself.
		var buttonSize = button.transform.parent.GetComponent<RectTransform>().sizeDelta;
		// Moves the panel to the button's height, then shifts it by one parent height: up for
		// skills, down for the special. For example, with a parent height of 100, a skill panel
		// lands 100 units above the button.
		Rect.SetPosY(button.transform.position.y);
		Rect.SetAnchorPosY(isSpecial ? Rect.anchoredPosition.y - buttonSize.y : Rect.anchoredPosition.y + buttonSize.y);

		var animator = isSpecial ? SpecialInfoAnimator : SkillInfoAnimator;
		// The position updates on every call. The text and the "In" trigger only apply when the
		// panel is out or hidden, so a repeated long press while it is shown does not restart the
		// animation.
		if (animator.IsState("Out") || animator.IsState("Hide"))
		{
			if (isSpecial)
			{
				SetSpecialText(owner, command);
			}
			else
			{
				SetSkillText(command);
			}
			animator.SetTrigger("In");
		}
	}

	/// <summary>
	/// スキル情報セット.
	/// </summary>
	/// <param name="command"></param>
	private void SetSkillText(CommandData command)
	{
		SkillName.text = command.Name;
		SkillDesctiption.text = command.Description;
		// Shows the raw point cost from the command data.
		SpValue.text = command.NeedPoint.ToString();
		SkillHitValue.text = GetCommandHitNum(command).ToString();
	}

	/// <summary>
	/// スペシャル情報セット
	/// </summary>
	/// <param name="owner"></param>
	/// <param name="command"></param>
	private void SetSpecialText(BattleAvatar<BattleAvatarModel> owner, CommandData command)
	{
		SpecialName.text = command.Name;
		SpecialDesctiption.text = command.Description;
		// The value shown is the owner's special mana as a truncated percentage of its maximum.
		// For example, 30 of 120 gives 25, and 119 of 120 gives 99. A maximum of 0 shows 100.
		var specialManaPer = owner.MaxSpecialMana
			== 0 ? 100 : (int)((float)owner.SpecialMana / (float)owner.MaxSpecialMana * 100);	// 0除算回避
		SpecialManaValue.text = specialManaPer.ToString();
		SpecialHitValue.text = GetCommandHitNum(command).ToString();
	}

	/// <summary>
	/// スキル情報を非表示にする.
	/// </summary>
	public void Hide()
	{
		//隠すものは出ている前提
		if (SkillInfoAnimator.IsState("In") || SkillInfoAnimator.IsState("Show"))
		{
			SkillInfoAnimator.SetTrigger("Out");
		}
		if (SpecialInfoAnimator.IsState("In") || SpecialInfoAnimator.IsState("Show"))
		{
			SpecialInfoAnimator.SetTrigger("Out");
		}
	}

	/// <summary>
	/// コマンドの部位数取得
	/// </summary>
	/// <param name="skillCommand"></param>
	/// <returns></returns>
	private int GetCommandHitNum(CommandData skillCommand)
	{
		// Sums HitNum times target count over every sub-command that counts toward combos. For
		// example, 3 hits on a single enemy plus 2 hits on all enemies with 4 alive gives 3 + 8 =
		// 11.
		var hitNum = 0;
		var battle = Battle.GetRuler();
		var targetNum = 1; //攻撃対象数
		// The sub-commands come from GetAllCommands(false). Those for which DontAddCombo is true
		// are skipped and add nothing.
		var commands = skillCommand.GetAllCommands(false);
		foreach (var command in commands.Where(c => !CommandProperty.DontAddCombo(c.EffectType)))
		{
			//攻撃対象数を取得する。
			switch (command.TargetType)
			{
				case (CommandProperty.TargetType.SingleEnemy):
				case (CommandProperty.TargetType.SingleAlly):
				case (CommandProperty.TargetType.RandomEnemy):
				case (CommandProperty.TargetType.RandomAlly):
				case (CommandProperty.TargetType.Self):
				case (CommandProperty.TargetType.SinglePrevHit):
					// Single-target and self types count as one target.
					targetNum = 1;
					break;
				//生きている敵に実行
				case (CommandProperty.TargetType.EntireEnemy):
					// Counts only enemies that are not dead, so with no survivors this command
					// contributes 0 hits.
					targetNum = battle.Members.Count(BattleInfo.Team.Enemy, e => !e.IsDead);
					break;
				//生きている味方に実行
				case (CommandProperty.TargetType.EntireAlly):

					targetNum = battle.Members.GetIAliveAllies(BattleInfo.Team.Ally).Count();
					break;
				// EntirePrevHit leaves targetNum unchanged, so it reuses the count from the
				// previous sub-command, or 1 if it is the first.
				case (CommandProperty.TargetType.EntirePrevHit):
					break;
				default:
					break;
			}
			hitNum += (command.HitNum * targetNum);
		}
		return hitNum;
	}
}
