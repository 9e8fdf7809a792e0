/*
 * Animates the battle result experience. The total count rises from 0 to the base exp, then to the
 * bonus total with a bonus popup when that is larger. Next, every character's exp controller
 * advances until all report complete, and the characters that levelled up are passed to a
 * callback. Setup must be called before WaitForPlayAnimation. Skip makes the remaining phases jump
 * to their end values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class BattleResultExpController
{
	/// <summary>
	/// Length of one count-up and of the hold after it. AnimationLoopTime uses the same 0.5 values
	/// directly.
	/// </summary>
	public const float animationTime_ = 0.5f;

	public const float intervalTime_ = 0.5f;

	private Transform transform_;

	private MenuResultExp4Character[] characterExpControllers_;

	private CachedComponentFinder<TextMeshProUGUI> expText_ = new CachedComponentFinder<TextMeshProUGUI>("Count");

	private CachedComponentFinder<Animator> popup_ = new CachedComponentFinder<Animator>("Count/Bonus");

	private CachedComponentFinder<TextMeshProUGUI> bonusText_ = new CachedComponentFinder<TextMeshProUGUI>("Count/Bonus/Percentage/Count");

	/// <summary>
	/// Shown rounded up, so 12.1 displays as "13".
	/// </summary>
	private float Exp
	{
		set
		{
			this.expText_.GetComponent(this.transform_).N(delegate(TextMeshProUGUI t)
			{
				int num = Mathf.CeilToInt(value);
				string text = num.ToString();
				t.text = text;
				return text;
			});
		}
	}

	private Animator BonusPopupAnim
	{
		get
		{
			return this.popup_.GetComponent(this.transform_);
		}
	}

	private float BonusPercent
	{
		set
		{
			this.bonusText_.GetComponent(this.transform_).N(delegate(TextMeshProUGUI t)
			{
				int num = Mathf.CeilToInt(value);
				string text = num.ToString();
				t.text = text;
				return text;
			});
		}
	}

	private bool RequestSkip
	{
		get;
		set;
	}

	private int BaseExp
	{
		get;
		set;
	}

	private int WinBonusExp
	{
		get;
		set;
	}

	private int WinBonusPercent
	{
		get;
		set;
	}

	public BattleResultExpController(Transform parent)
	{
		this.transform_ = parent;
	}

	public void Skip()
	{
		this.RequestSkip = true;
	}

	public void Setup(int baseExp, int winBonusExp, int winBonusPercent, List<Pair<YaorozuData, Web.Reward.Exp>> totalExp)
	{
		this.BaseExp = baseExp;
		this.WinBonusExp = winBonusExp;
		this.WinBonusPercent = winBonusPercent;
		// Character i is bound to child i of "Chara", so Chara needs one child per entry. First is
		// the character and Second its reward exp.
		this.characterExpControllers_ = totalExp.Select((Pair<YaorozuData, Web.Reward.Exp> v, int i) => new MenuResultExp4Character(this.transform_.Find("Chara").GetChild(i), v.Second, v.First)).ToArray<MenuResultExp4Character>();
		this.Exp = 0f;
	}

	public IEnumerator WaitForPlayAnimation(Action<MenuResultExp4Character[]> getLvUpCharacters)
	{
		// The skip flag is reset at the start, so a skip requested before playback is cleared.
		this.RequestSkip = false;
		yield return this.RiseExp(0, this.BaseExp);
		// WinBonusExp is a running total rather than an increment. For example, base 100 and bonus
		// 130 count from 100 to 130, while a bonus of 100 or less skips this phase.
		if (this.WinBonusExp > this.BaseExp)
		{
			this.BonusPercent = (float)this.WinBonusPercent;
			this.BonusPopupAnim.SetTrigger("On");
			yield return this.RiseExp(this.BaseExp, this.WinBonusExp);
		}
		AudioSource loopSe;
		// When skip was already requested, no rising sound starts for the character phase.
		if (this.RequestSkip)
		{
			loopSe = null;
		}
		else
		{
			loopSe = AudioManager.PlayLoopSe(Se.SRise, -1);
		}
		yield return this.RiseCharacterExp(getLvUpCharacters);
		AudioManager.StopLoopSe(loopSe);
		yield break;
	}

	private IEnumerator RiseCharacterExp(Action<MenuResultExp4Character[]> getLvUpCharacters)
	{
		// Each frame updates every character. With no characters the loop never runs and the
		// callback gets an empty array.
		while (this.characterExpControllers_.Any((MenuResultExp4Character c) => !c.IsComplete))
		{
			MenuResultExp4Character[] array = this.characterExpControllers_;
			for (int i = 0; i < array.Length; i++)
			{
				MenuResultExp4Character menuResultExp4Character = array[i];
				menuResultExp4Character.Update();
			}
			// On skip, every character is told to finish, and the loop waits until all report
			// complete.
			if (this.RequestSkip)
			{
				MenuResultExp4Character[] array2 = this.characterExpControllers_;
				for (int j = 0; j < array2.Length; j++)
				{
					MenuResultExp4Character menuResultExp4Character2 = array2[j];
					menuResultExp4Character2.ProcSkip();
				}
				yield return new WaitWhile(() => this.characterExpControllers_.Any((MenuResultExp4Character c) => !c.IsComplete));
			}
			yield return null;
		}
		MenuResultExp4Character[] array3 = (from c in this.characterExpControllers_
		where c.IsLvUp
		select c).ToArray<MenuResultExp4Character>();
		getLvUpCharacters.Invoke(array3);
		yield break;
	}

	private IEnumerator RiseExp(int fromExp, int toExp)
	{
		// The sound stops when t reaches 1. AnimationLoopTime always delivers t = 1 at its end,
		// even when skipped.
		AudioSource loopSe = AudioManager.PlayLoopSe(Se.SRise, -1);
		yield return this.AnimationLoopTime(delegate(float t)
		{
			if ((double)t >= 1.0)
			{
				AudioManager.StopLoopSe(loopSe);
			}
			this.Exp = Mathf.Lerp((float)fromExp, (float)toExp, t);
		});
		yield break;
	}

	/// <summary>
	/// Drives a 0.5-second count on scaled Time.time. For example, 0.2 s in, end − now is 0.3, so t
	/// = 1 − 0.3/0.5 = 0.4.
	/// </summary>
	private IEnumerator AnimationLoopTime(Action<float> getNormalizedTime)
	{
		float end = Time.time + 0.5f;
		while (Time.time < end && !this.RequestSkip)
		{
			getNormalizedTime.Invoke(1f - (end - Time.time) / 0.5f);
			yield return null;
		}
		// A final call with exactly 1 makes the value land on its target. The 0.5-second hold that
		// follows is skipped when skip was requested.
		getNormalizedTime.Invoke(1f);
		if (!this.RequestSkip)
		{
			yield return new WaitForSeconds(0.5f);
		}
		yield break;
	}
}
