/*
 * Shows the gacha aura once the player has moved the target joint for long enough, then speeds its
 * animation up or down with further movement. The constructor pairs numbered aura icons with
 * numbered effects under the instantiated prefab and shows only the first count of them. Update
 * must run every frame. It reads and clears the controller's move flag and sets the animator speed
 * from the menu settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using starling;

public class MenuGachaAura
{
	//==================================================================================================================
	// variable:
	//==================================================================================================================
	MenuAnimatorObject object_;
	MenuTargetJointController contoller_;
	List< Impl > impls_;

	float needChargeTime_;
	float chargeTime_;
	float playSpeed_;

	CachedGameObject cachedObj_ = new CachedGameObject("UI/Gacha/GachaPerformance/GachaAura");

	//==================================================================================================================
	// property:
	//==================================================================================================================
	public bool IsShow { get { return object_.Animator.IsName(0, "Show"); } }
	/// <summary>
	/// True until enough movement time has been collected to bring the aura in.
	/// </summary>
	public bool IsNeedCharge { get { return chargeTime_ < needChargeTime_; } }
	public MenuTargetJointController Controller { get { return contoller_; } }

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaAura(Transform parent, int count, MenuTargetJointController controller)
	{
		object_ = new MenuAnimatorObject(parent, cachedObj_.I, "GachaAura");

		Transform rootObj = object_.RootObject.transform;
		Transform effectRoot = rootObj.Find("AuraEffect");

		impls_ = new List< Impl >();

		// Looks for AuraIcon00, AuraIcon01 and so on, each with a matching Effect00, Effect01; the
		// loop stops at the first index where either is missing.
		for(int i=0; i<rootObj.childCount; ++i)
		{
			Transform child = rootObj.Find(string.Format("AuraIcon{0:d2}", i));
			Transform effect = effectRoot.Find(string.Format("Effect{0:d2}", i));

			if(child == null || effect == null) { break; }

			Impl impl = new Impl(child, effect);
			// With count 3, pairs 00 to 02 are shown and any further pairs are hidden.
			impl.SetActive(i < count);
			impls_.Add(impl);
		}

		contoller_ = controller;
		chargeTime_ = 0.0f;

		MenuSettingData settingData = SingletonBehaviour<MenuManager>.Instance.SettingData;
		needChargeTime_ = settingData.GachaAuraChargeTime;
		playSpeed_ = settingData.GachaAuraMinAnimationSpeed;
	}

	public void Update()
	{
        if(IsShow == false)
		{
            // Charge time grows only on frames where the controller reports movement. The flag is
            // cleared so each movement counts once.
            if(contoller_.IsMoved)
			{
				contoller_.ClearMoveFlag();
				chargeTime_ += Time.deltaTime;

				if(chargeTime_ > needChargeTime_)
				{
					// Clamped so IsNeedCharge turns false exactly at the threshold.
					chargeTime_ = needChargeTime_;
					In();
				}
            }
        }
		else
		{
			MenuSettingData settingData = SingletonBehaviour<MenuManager>.Instance.SettingData;

			if(contoller_.IsMoved)
			{
				// Each frame of movement adds 0.05, up to the maximum. For example, starting at
				// 1.0 after In, ten moving frames give 1.5.
				playSpeed_ = Mathf.Min(playSpeed_ + 0.05f, settingData.GachaAuraMaxAnimationSpeed);
				contoller_.ClearMoveFlag();
            }
			else
            {
				// Without movement the speed drops 0.05 per frame until it reaches the minimum.
				playSpeed_ = Mathf.Max(playSpeed_ - 0.05f, settingData.GachaAuraMinAnimationSpeed);
			}

			object_.Animator.PlaySpeed = playSpeed_;
        }
	}

	public void In()
	{
		// In and Out both play at normal speed, whatever speed was built up while the aura was
		// shown.
		playSpeed_ = 1.0f;
		object_.Animator.PlaySpeed = playSpeed_;
		object_.Animator.In();
	}

	public void Out()
	{
		playSpeed_ = 1.0f;
		object_.Animator.PlaySpeed = playSpeed_;
		object_.Animator.Out();
	}

	//==================================================================================================================
	// class:
	//==================================================================================================================
	class Impl
	{
		//==============================================================================================================
		// variable:
		//==============================================================================================================
		GameObject aura_;
		GameObject effect_;
		Image auraImg_;

		//==============================================================================================================
		// function:
		//==============================================================================================================
		public Impl(Transform aura, Transform effect)
		{
			aura_ = aura.gameObject;
			effect_ = effect.gameObject;
			auraImg_ = aura.Find("PosIcon/AuraType").GetComponent< Image >();
		}

		public void SetActive(bool isActive)
		{
			aura_.SetActive(isActive);
			effect_.SetActive(isActive);
		}
	}
}
