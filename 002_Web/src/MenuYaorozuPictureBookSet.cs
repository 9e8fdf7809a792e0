using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuYaorozuPictureBookSet
{
	private GridLayoutGroup layoutGrp_;
	private MenuListCoroutineActionArray<MenuYaorozuInfo> actionArray_;

	private readonly Action<GridLayoutGroup, MenuYaorozuInfo> action_;
	private bool isSetup_;
	private float height_;

	public MenuYaorozuPictureBookSet(GridLayoutGroup layoutGrp, Action<GridLayoutGroup, MenuYaorozuInfo> action)
	{
		action_		= action;
		layoutGrp_	= layoutGrp;
		isSetup_	= false;
		height_		= 0f;
	}

	public bool IsSetup	{get{return isSetup_;}}
	public float Height	{get{return height_;}}

	public void Setup(IEnumerable<MenuYaorozuInfo> dataList)
	{
		if(isSetup_ == true)return;

		actionArray_ = new MenuListCoroutineActionArray<MenuYaorozuInfo>(layoutGrp_.transform.parent,
																			this.SetupActionCallback,
																			layoutGrp_.constraintCount);
		foreach(var data in dataList)
		{
			actionArray_.AddData(data);
		}
		actionArray_.Proc();

		// ListのオブジェクトはLayoutGroupで座標計算されて、
		// スクロールバーの計算はそのスクロールビューのTransform.sizeDeltaで計算されるので
		// IEnumeratorでの破棄を考慮したスクロールバーを行うのなら計算から実施しないとならない

		// 計算
		var maxCount	= IEnumerableEx.CountOrDefault(dataList);
		this.height_	= 0f;
		if(0 < maxCount)
		{
			this.height_	+= (this.layoutGrp_.cellSize.y + this.layoutGrp_.spacing.y) * 
								((maxCount - 1) / this.layoutGrp_.constraintCount + 1);
		}
		this.height_	+= this.layoutGrp_.padding.top;

		#if !NO_U3D
		var go	= this.layoutGrp_.gameObject;
		var c	= go.AddComponent<MenuCoroutineComponent>();

		c.SetCoroutine(new MenuCoroutineFunc(this.SetupCoroutine));
		#endif // !NO_U3D
	}

	private IEnumerator SetupCoroutine()
	{
		yield return this.actionArray_.WaitUntilFinish();

		this.isSetup_	= true;

		yield return null;
	}

	////////// 情報取得 //////////
	public void SetupActionCallback(MenuYaorozuInfo info)
	{
		if(this.action_ == null)return;

		this.action_(this.layoutGrp_, info);
	}
}
