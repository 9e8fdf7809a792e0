/*
 * Builds one character's row on an experience result screen and applies the reward to that
 * character at construction. The constructor starts the icon load on a coroutine, writes the
 * ability bonus percent into a popup, and creates a MenuResultExpGaugeControl from the pre-reward
 * level. It then computes the new experience and level from the experience table, caps both at the
 * limit level, and writes them into the character data. Callers then call Update each frame, which
 * fires the popup once and advances the gauge. ProcSkip jumps the gauge to its end.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuResultExp4Character
{
	private YaorozuData					characterData_;
	private MenuResultExpGaugeControl	gauge_;
	private int							bonusPer_;

	private Animator					popup_;
	private bool						isPopup_;

	private int oldLv_;
	private int newLv_;

	public MenuResultExp4Character(Transform root, int getExp, int abilityBonusPer, YaorozuData characterData)
	{
		this.characterData_ = characterData;

		///// アイコン登録 /////
		var	posPhoto	= root.Find("PosCharaIcon") as RectTransform;
		var iconObj		= new MenuInstantiateObject(posPhoto, CharaIconUtility.IconPrefab,
													"CharaIcon", posPhoto.sizeDelta);
		var iconCompo	= iconObj.RootObject.AddComponent<MenuCoroutineComponent>();
		var nowIconRoot = iconObj.GetObject().transform;

		// The icon images load asynchronously, so SetIcon runs as a coroutine on the icon object
		// instead of blocking construction.
		iconCompo.SetCoroutine(new MenuCoroutineFunc<Transform>(this.SetIcon, nowIconRoot));
		CharaIconUtility.SetInteractableWithoutDisabled(nowIconRoot, false);

		///// ボーナス演出登録 /////
		this.bonusPer_	= abilityBonusPer;
		var root1		= root.Find("Ability");
		this.popup_		= root1.GetComponent<Animator>();
		var perText		= root1.Find("Percentage/Count").GetComponent<TextMeshProUGUI>();
		perText.text	= this.bonusPer_.ToString();
		this.isPopup_	= false;

		///// 成長値 /////
		var bonusRate	= 1.0f + this.bonusPer_ / 100f;
		// The bonus stretches the gauge animation, e.g. 50 percent gives a rate of 1.5. This must
		// run before Exp and level are overwritten below, because the gauge reads the pre-reward
		// level and Exp.
		this.gauge_		= new MenuResultExpGaugeControl(root, this.CharacterData, getExp, bonusRate);

		///// レベルアップ記録 /////
		var expData		= ExpTableMasterDataBundle.Load();
		var nextXP		= characterData_.Exp + getExp;
		var lv			= expData.ExpToLv(nextXP);
		// Never report a level above the character's limit level, even if the table maps the
		// experience higher.
		lv				= System.Math.Min(lv, this.characterData_.StatusExtend.YaorozuStatus.LimitLevel);

		// The table index is lv - 1, clamped into the table range, so level 1 reads entry 0.
		var masterIdx	= UnityEngine.Mathf.Clamp(lv - 1, 0, expData.values_.Count - 1);
		var enumData	= expData.values_[masterIdx];
		// The ceiling is the level's start sum_ plus its need_. For example, sum_ 100 and need_ 50
		// allow up to 150. At the limit level, need_ is dropped so experience stops at sum_.
		var maxExp		= enumData.sum_  + (lv != this.characterData_.StatusExtend.YaorozuStatus.LimitLevel
											? enumData.need_
											: 0);

		nextXP			= System.Math.Min(nextXP, maxExp);

		// Read before SetLevel below, so OldLv keeps the pre-reward level for IsLvUp and the
		// level-up display.
		this.oldLv_		= characterData_.Status.Level;
		this.newLv_		= lv;

		this.characterData_.Exp	= nextXP;
		this.characterData_.SetLevel(lv, true);
	}

	public MenuResultExp4Character(Transform root, Web.Reward.Exp exp, YaorozuData characterData)
	: this(root,
		   NullEx.N<Web.Reward.Exp, int>(exp, e=> e.got_exp),
		   NullEx.N<Web.Reward.Exp, int>(exp, e => e.GetBonusPercent(Web.ExpBonusType.Ability)),
		   characterData)
	{
	}

	////////// プロパティ //////////
	public bool IsComplete	{get{return gauge_.IsComplete;}}
	public bool IsLvUp		{get{return this.oldLv_ != this.newLv_;}}

	public int OldLv	{get{return this.oldLv_;}}
	public int NewLv	{get{return this.newLv_;}}

	public YaorozuData CharacterData	{get{return characterData_;}}

	////////// 更新 //////////
	public void Update()
	{
		PopupBonus();
		gauge_.Update();
	}

	private void PopupBonus()
	{
		// The popup fires at most once, and never when the bonus is zero.
		if(this.isPopup_ == true)return;

		if(this.bonusPer_ == 0)return;

		this.isPopup_ = true;
		this.popup_.SetTrigger("On");
	}

	private IEnumerator SetIcon(Transform root)
	{
		var chara	= MenuCharacterData.GetCharacterImage(this.CharacterData, MenuImageLoadType.Async);
		var frame	= MenuCharacterData.GetFrameImage(this.CharacterData, MenuImageLoadType.Async);
		var plate	= MenuCharacterData.GetPlateImage(this.CharacterData, MenuImageLoadType.Async);

		// Only wait when some image is still loading; if all three are already set, the icon is
		// applied in the same step.
		if(!chara.IsSetImage || !frame.IsSetImage || !plate.IsSetImage)
		{
			yield return new WaitUntil(()=> chara.IsSetImage 
										 && frame.IsSetImage
										 && plate.IsSetImage);
		}

		CharaIconUtility.SetIcon(root,chara.Image, frame.Image, plate.Image,
							 this.CharacterData.masterData_.character_.rarity_ == RarityValue.Type.UR);
	}

	public void ProcSkip()
	{
		// Calling Update after the skip still fires the bonus popup and pins the slider to its
		// target.
		if(IsComplete == true)return;

		gauge_.ProcSkip();
		this.Update();
	}
}
