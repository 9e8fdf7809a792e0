using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

public class MenuResultExpControl
{
	private enum Sequence
	{
		ExpRise,
		BonusRise,
		CharacterRise,
		PerformLvup,
		Complete,
	}
	private Transform				root_;
	private MenuResultData			resultData_;
	private Animator				popup_;
	private bool					isPopup_;
	private bool					isWait_;
	private bool					isPerformLvup_;
	private bool					isStartLvup_;
	private TextMeshProUGUI			expText_;
	private int						basicExp_;
	private int						totalExp_;
	private int						bonusPer_;
	private float					moveTime_;
	private const float				moveTimeLimit_	= 0.5f;
	private MenuResultExp4Character[]character_;
	private YaorozuLvUp				lvup_;
	private AudioSource				loopSe_;
	private Sequence				seqId_;

	public MenuResultExpControl(Transform root, MenuResultData resultData)
	{
		root_		= root;
		resultData_	= resultData;
		NullEx.N<Web.Reward>(resultData.WebReward, r => r.GetCommonExp(out this.basicExp_, out this.totalExp_, out this.bonusPer_,
														   Web.ExpBonusType.PurifyPoint));

		var root1		= root.Find("Count");
		expText_		= root1.GetComponent<TextMeshProUGUI>();
		///// ボーナス演出登録 /////
		var root2		= root1.Find("Bonus");
		popup_			= root2.GetComponent<Animator>();
		var txtText		= root2.Find("Text").GetComponent<TextMeshProUGUI>();
		txtText.text	= "浄化ボーナス";
		var perText		= root2.Find("Percentage/Count").GetComponent<TextMeshProUGUI>();
		perText.text	= this.bonusPer_.ToString();
		isPopup_		= false;
		this.isWait_	= false;
		isPerformLvup_	= false;
		isStartLvup_	= false;

		this.moveTime_	= 0f;
		SetSequenceId(Sequence.ExpRise);

		var resultChara	= root.Find("Chara");
		this.character_ = new MenuResultExp4Character[resultChara.childCount];
		var partyId		= Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
		var party		= LoadUserData.User.PartyList[partyId];
		for(var i = 0; i < resultChara.childCount; ++i)
		{
			var characterData = party.YaorozuList[i];
			var exp	= NullEx.N<Web.Reward, Web.Reward.Exp>(resultData_.WebReward, r=> r.exp.FirstOrDefault(e=> e.yaorozu_id == characterData.Data.MasterId));
			this.character_[i] = new MenuResultExp4Character(resultChara.GetChild(i), exp, characterData.Data);
			if(character_[i].IsLvUp == true)
			{
				isPerformLvup_ = true;
			}
		}
	}

	public bool	IsComplete	{get{return this.seqId_ == Sequence.Complete;}}

	///// 更新 /////
	public void Update()
	{
		if(isWait_ == true)
		{
			UpdateWait();
			return;
		}

		UpdateRise();
	}

	private void UpdateWait()
	{
		this.moveTime_ += Time.deltaTime;
		if(moveTimeLimit_ <= this.moveTime_)
		{
			this.moveTime_	= 0f;
			this.isWait_	= false;
		}
	}

	private void UpdateRise()
	{
		switch(seqId_)
		{
		case Sequence.ExpRise:
			if(this.loopSe_ == null && 0 < basicExp_)
			{
				this.loopSe_ = AudioManager.PlayLoopSe(Se.SRise);
			}
			if(UpdateXpRise())
			{
				SetSequenceId(bonusPer_ != 0
							 ? Sequence.BonusRise
							 : Sequence.CharacterRise);
				this.moveTime_	= 0f;
				this.isWait_	= true;

				// 数字の食い違いで、同期のとりが安全なので、
				// 数字を同一のものにしたいの
				this.SetNowXp(this.basicExp_);
			}
			break;
		case Sequence.BonusRise:
			if(this.loopSe_ == null && 0<totalExp_)
			{
				this.loopSe_ = AudioManager.PlayLoopSe(Se.SRise);
			}
			PopupBonus();
			if(UpdateBonusRise())
			{
				SetSequenceId(Sequence.CharacterRise);
				this.moveTime_	= 0f;
				this.isWait_	= true;

				// 数字の食い違いで、同期のとりが安全なので、
				// 数字を同一のものにしたいの
				this.SetNowXp(totalExp_);
			}
			break;
		case Sequence.CharacterRise:
			if(this.loopSe_ == null && 0 < totalExp_)
			{
				this.loopSe_ = AudioManager.PlayLoopSe(Se.SRise);
			}
			if(UpdateCharacterRise())
			{
				SetSequenceId(this.isPerformLvup_
							 ? Sequence.PerformLvup
							 : Sequence.Complete);
				this.moveTime_ = 0f;
			}
			break;
		case Sequence.PerformLvup:
			if(isStartLvup_ == false)
			{
				this.isStartLvup_= true;
				
				#if !NO_U3D
				var root		= this.root_.gameObject;
				var co			= root.AddComponent<MenuCoroutineComponent>();
				
				co.SetCoroutine(new MenuCoroutineFunc(this.PerformLvupCoroutine));
				#endif // !NO_U3D
			}
			break;
		default:
			break;
		}
	}

	private bool UpdateXpRise()
	{
		float normalizedMoveTime = moveTime_ / moveTimeLimit_;
		float currentXp		= Mathf.Lerp(0, basicExp_, normalizedMoveTime);
		
		this.SetNowXp(currentXp);

		moveTime_			= System.Math.Min(moveTime_ + Time.deltaTime, moveTimeLimit_);

		return normalizedMoveTime >= 1f;
	}

	private bool UpdateBonusRise()
	{
		float normalizedMoveTime = this.moveTime_ / moveTimeLimit_;
		float currentXp		= Mathf.Lerp(this.basicExp_, this.totalExp_, normalizedMoveTime);

		SetNowXp(currentXp);

		moveTime_	= System.Math.Min(moveTime_ + Time.deltaTime, moveTimeLimit_);

		return normalizedMoveTime >= 1f;
	}

	private bool UpdateCharacterRise()
	{
		var complete = true;
		foreach(var chara in character_)
		{
			chara.Update();
			if(chara.IsComplete == false)complete = false;
		}
		return complete;
	}

	private void PopupBonus()
	{
		if(isPopup_)return;

		if(bonusPer_ == 0)
		{
			return;
		}

		isPopup_ = true;
		popup_.SetTrigger("On");
	}

	private void SetNowXp(double xp)
	{
		var str		= (int)System.Math.Ceiling(xp);
		expText_.text	= str.ToString();
	}

	public bool ProcSkip()
	{
		if(IsComplete == true)return true;

		// 最後のレベルアップ演出中はスキップ禁止
		if(this.seqId_ == Sequence.PerformLvup)return false;

		this.isWait_ = false;
		SetSequenceId(isPerformLvup_
					 ? Sequence.PerformLvup
					 : Sequence.Complete);
		PopupBonus();
		SetNowXp(this.totalExp_);
		foreach(var chara in this.character_)
		{
			chara.ProcSkip();
		}
		return IsComplete;
	}

	private IEnumerator PerformLvupCoroutine()
	{
		foreach(var character in this.character_)
		{
			if(character.IsLvUp == true)
			{
				AudioManager.PlaySe(Se.SLevelup);

				yield return this.lvup_.WaitForShowAnimation(character.CharacterData, character.OldLv, character.NewLv);
			}
		}

		this.isPerformLvup_ = false;
		SetSequenceId(Sequence.Complete);

		yield return null;
	}

	public void SetYaorozuLvUp(YaorozuLvUp lvup)
	{
		this.lvup_ = lvup;
	}

	////////// privateメソッド //////////
	private void SetSequenceId(Sequence seqId)
	{
		this.seqId_ = seqId;
		if(this.loopSe_ != null)
		{
			AudioManager.StopLoopSe(this.loopSe_);
			this.loopSe_ = null;
		}
	}
}
