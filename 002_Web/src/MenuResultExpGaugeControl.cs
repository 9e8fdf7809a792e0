/*
 * Animates one character's experience slider across the current level, from the experience already
 * held toward the experience gained. The slider value is experience within the level divided by
 * that level's need_. A character at or above its limit level starts full and already complete.
 * Otherwise Update advances the fill with Time.deltaTime, and ProcSkip jumps straight to the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuResultExpGaugeControl
{
	private Slider				slider_;
	private int					beginXp_;
	private int					getXp_;
	private int					targetXp_;
	private ExpTableMasterData	expData_;
	private float				moveTime_;
	private float				moveTimeLimit_;
	private const float			defMoveTimeLimit_	= 1.0f;
	private bool				isComplete_;

	public MenuResultExpGaugeControl(Transform root, YaorozuData charaData, int getXp, float bonusRate)
	{
		this.slider_	= root.Find("Slider").GetComponent<Slider>();

		var expMaster	= ExpTableMasterDataBundle.Load();
		var masterIdx	= UnityEngine.Mathf.Clamp(charaData.Status.Level - 1, 0, expMaster.values_.Count - 1);
		this.expData_	= expMaster.values_[masterIdx];

		// 限界値チェック（ゲージをMAXに）
		if(charaData.Status.Level >= charaData.StatusExtend.YaorozuStatus.LimitLevel)
		{
			// ゲージはMAX
			this.slider_.value = 1f;
			this.isComplete_ = true;
			this.targetXp_ = this.expData_.need_;
			return;
		}

		// Convert total experience into experience within the current level by subtracting the
		// level's start sum_.
		this.beginXp_			= charaData.Exp - this.expData_.sum_;
		this.getXp_				= getXp;
		this.moveTime_			= 0f;
		// ボーナスで移動時間を長くして
		this.moveTimeLimit_		= defMoveTimeLimit_ * bonusRate;
		this.targetXp_			= beginXp_ + getXp_;

		// レベルではない、そのレベルのゲージ最大値を超えた場合の矯正
		if(expData_.need_ <= this.targetXp_)
		{
			this.targetXp_ = this.expData_.need_;
			this.moveTimeLimit_ = (this.targetXp_ - this.beginXp_)/(float)this.getXp_;
		}

		// 移動時間が0なら既定の時間にする
		if(this.moveTimeLimit_ == 0f)
		{
			this.moveTimeLimit_ = defMoveTimeLimit_;
		}

		this.SetSliderValue(this.beginXp_); 
		this.isComplete_		= false;
	}

	public bool IsComplete {get{return this.isComplete_;}}

	////////// 更新 //////////
	public void Update()
	{
		if(this.isComplete_ == false)
		{
			// Keep animating until UpdateXp reports the end; from then on each Update holds the
			// slider at the target.
			if(UpdateXp() == false)return;

			this.isComplete_ = true;
		}

		this.SetSliderValue(this.targetXp_);
	}

	private bool UpdateXp()
	{
		// The ratio is taken before moveTime_ advances. The frame on which it reaches 1 therefore
		// draws exactly targetXp_ and reports completion.
		var normalizedMoveTime	= this.moveTime_ / this.moveTimeLimit_;
		var currentXp			= Mathf.Lerp(this.beginXp_, this.targetXp_, normalizedMoveTime);
		
		this.SetSliderValue(currentXp);

		this.moveTime_			= System.Math.Min(this.moveTime_ + Time.deltaTime, this.moveTimeLimit_);

		return normalizedMoveTime >= 1f;
	}

	private void SetSliderValue(float nowXp)
	{
		this.slider_.value	= nowXp / this.expData_.need_;
	}

	public void ProcSkip()
	{
		if(IsComplete == true)return;
		this.isComplete_	= true;

		this.SetSliderValue(this.targetXp_);
	}
}
