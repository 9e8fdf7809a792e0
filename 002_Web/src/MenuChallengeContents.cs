/*
 * Builds one plate per challenge and shows either the reached or the unreached plates inside a
 * grid parent, resizing that parent to fit them. While no parent is attached, the plates sit
 * deactivated under a hidden bundle object. SetParent with a real RectTransform moves them there
 * and applies the stored mode. SetMode takes effect immediately only while attached. Destroy
 * removes the plates and the bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuChallengeContents
{
	public enum Mode
	{
		Reach = 0,
		NotReach = 1,
	};

	//--------
	// private
	//--------

    private RectTransform parent_ = null;
    private GameObject bundleObject_ = null; 
	private List<MenuChallengePlate> plate_ = null;

	private GridLayoutGroup gridGrp_ = null;
    
	private bool isActive_ = false;
	private int activeCount_ = 0;
	private Mode modeId_ = Mode.Reach;

	public MenuChallengeContents(string name, GridLayoutGroup gridGrp, 
		List<MenuChallengeParam> challenges, Action<MenuChallengeParam> action)
	{		
		this.gridGrp_ = gridGrp;
		this.plate_ = new List<MenuChallengePlate> ();

		foreach (MenuChallengeParam val in challenges)
		{
			var plate = new MenuChallengePlate(
				val.MasterData, val.Progress, 
				"Challenge" + val.MasterId, gridGrp_.cellSize, val.IsCleared);
			plate.RegisterAction(action, val);
			plate_.Add (plate);
		}		


		//isactive false
        this.bundleObject_ = new GameObject(name + "ChallengeContentsBundle");
        // The bundle is created inactive, so plates parked under it stay hidden.
        this.bundleObject_.SetActive(false);
        this.parent_ = this.bundleObject_.AddComponent<RectTransform>();

		// Parks every plate under the bundle and deactivates it. SetParent(null) sets parent_ to
		// the bundle's RectTransform added just above.
		SetParent (null);
		this.isActive_ = false;

		//失効
        this.parent_ = null;
	}

	public void SetMode(Mode modeId)
	{
		modeId_ = modeId;
		if (!isActive_)
		{
			return;
		}
		
		SetPlateActive (modeId_);
	}

	public void SetParent(RectTransform parent)
	{
		//親を新しいものに設定し、固定する
        if (parent != null)
        {
			this.parent_ = parent;
			isActive_ = true;
        }
        else
        {
            this.parent_ = this.bundleObject_.transform as RectTransform;
	
			isActive_ = false;
        }

		//プレートの親を付け直す
		plate_.ForEach ((MenuChallengePlate plate) => {
			plate.SetParent (this.parent_);
		});

		if (isActive_)
		{
			SetPlateActive (modeId_);
		}
		else
		{
			// Detached plates count as inactive, and they are all switched off.
			activeCount_ = 0;
			plate_.ForEach ((MenuChallengePlate plate) => {
				plate.SetActive (isActive_);
			});
		}
	}

	public void Destroy()
	{
		foreach(var plate in plate_)
		{
			plate.Destroy();
		}
        UnityEngine.Object.Destroy(this.bundleObject_);
        this.bundleObject_ = null;
	}

	private void SetPlateActive(Mode modeId)
	{
		// The count is rebuilt each time from the plates' actual IsActive state after switching.
		activeCount_ = 0;
		//モードに対応したプレートを有効化
		//有効化したら数を数える
		foreach(var plate in plate_)
		{
			switch (modeId)
			{
				case Mode.Reach:	 
					plate.SetActive (plate.IsReach);
					break;

				case Mode.NotReach:	 
					plate.SetActive (!plate.IsReach);
					break;
			}

			if (plate.IsActive)
			{
				++activeCount_;	
			}
		}

		//セルの大きさとスペースとアクティブなプレートの数から、その合計を求める
		float cell = gridGrp_.cellSize.y * activeCount_;
		float space = gridGrp_.spacing.y * (activeCount_ - 1);

		//ペイン自体のサイズを設定する
		//縦は len * cell sizeとpadding分だけ
		var width = parent_.sizeDelta.x;
		// Zero active plates give a height of 0, which avoids the negative spacing term
		// (activeCount_ - 1).
		var height = activeCount_ <= 0 ? 0 : cell + space + 
			gridGrp_.padding.top + gridGrp_.padding.bottom;
		parent_.sizeDelta = new Vector2 (width, height);
	}
}
