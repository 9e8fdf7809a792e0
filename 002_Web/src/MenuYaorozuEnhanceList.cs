/*
 * Builds and drives the enhancement window for one character. The constructor computes the steps
 * and picks nextInfo_, the first step not yet obtained. Create instantiates the window under the
 * parent, builds the plate control and wires the apply button to the confirmation dialog.
 * Confirming with Yes starts a coroutine that blocks input with a transparent full-screen panel
 * and sends the compound request for the next rank. On Complete, the coroutine deducts material,
 * sets the rank, refreshes the obtained flags, plays the plate animation, advances nextInfo_ and
 * redraws the plates. The panel is removed whatever the result.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class MenuYaorozuEnhanceList
{
	//ボタンコンテナ.
	private Transform parent_;
	//作成したオブジェクトを保持（削除用）.
	private GameObject rootObject_;
	//オブジェクトの制御を行うもの.
	private MenuAnimatorObject layout_;
	private YaorozuData yaorozuData_;
	private MenuYaorozuEnhanceInfo enhanceInfo_;
	private MenuYaorozuEnhanceInfoDataList nextInfo_;
	//限界突破情報.
	private MenuYaorozuEnhancePlateControl plateCtrl_;
	private MenuWebUtility<Web.RequestYaorozuCompound, Web.ResponseYaorozuCompound> webOp_;

	public MenuYaorozuEnhanceList( Transform parent, YaorozuData yaorozuData )
	{
		parent_ = parent;
		yaorozuData_ = yaorozuData;
		enhanceInfo_ = new MenuYaorozuEnhanceInfo( yaorozuData );
		enhanceInfo_.Setup();
		// Null when every step is already obtained.
		nextInfo_ = enhanceInfo_.Infos.Find( ( findData ) => { return !findData.IsGet; } );
		rootObject_ = null;
		webOp_ = new MenuWebUtility<Web.RequestYaorozuCompound, Web.ResponseYaorozuCompound>();
	}

	/// <summary>
	/// Prefab source that Create instantiates as the window.
	/// </summary>
	starling.CachedGameObject cacheObj_ = new starling.CachedGameObject( "UI/Yaorozu/Compound/MaterialCompoundWindow" );

	public MenuInOutAnimator Animator
	{
		// layout_ exists only after Create.
		get { return layout_.Animator; }
	}

	public MenuYaorozuEnhanceInfoDataList NextInfo
	{
		get { return nextInfo_; }
	}

	//生成処理.
	public void Create()
	{
		// Destroying first keeps a repeated Create from leaving an earlier window behind.
		Destroy();
		rootObject_ = new GameObject("EnhanceListRoot");
		Transform rootTrans = rootObject_.transform;
		rootTrans.SetParent( parent_ );
		rootTrans.localPosition = Vector3.zero;
		rootTrans.localScale = Vector3.one;

		//オブジェクトの制御クラスを生成.
		layout_ = new MenuAnimatorObject(rootTrans, cacheObj_.I, "MaterialCompoundWindow");
		Transform parentTrans = layout_.RootObject.transform;

		plateCtrl_ = new MenuYaorozuEnhancePlateControl(parentTrans.Find("StatusList"), enhanceInfo_);
		plateCtrl_.Initialize();
		parentTrans.Find("BtnApply").GetComponent<ExButton>().onClick.AddListener(ShowConfirmDialog);
	}

	//オブジェクトを破棄するときはDestroyを通す.
	public void Destroy()
	{
		if (rootObject_ != null)
		{
			UnityEngine.Object.Destroy(rootObject_);
			rootObject_ = null;
		}
	}

	//アクティブフラグ.
	public void SetActive( bool isActive )
	{
		if ( isActive )
		{
			this.Animator.In();
		}
		else
		{
			this.Animator.Out();
		}
	}

	public bool IsHide()
	{
		// Checks whether layer 0 of the animator is in its "Hide" state.
		return this.Animator.IsName(0, "Hide");
	}

	//表示処理.
	public void ShowConfirmDialog()
	{
		// Uses nextInfo_, the same entry that WebOpCoroutine sends; nothing is shown when every
		// rank is obtained.
		MenuYaorozuEnhanceInfoDataList info = nextInfo_;
		if ( info == null ) return;

		MenuCommonDialog.ConfirmEnhance( info.MaterialData.MasterData.materialName_, info.MasterData.needCount1_, info.MaterialData.Count,
			ShowConfirmDialogCallback );
	}

	private void ShowConfirmDialogCallback( int num )
	{
		// 0 ends here; any other value starts the request.
		if ( num == 0 ) return;

		//Yesの場合

		//WEB通信.
		MenuCoroutineComponent webCoroutine = rootObject_.AddComponent<MenuCoroutineComponent>();
		webCoroutine.SetCoroutine( new MenuCoroutineFunc( WebOpCoroutine ) );
	}

	private IEnumerator WebOpCoroutine()
	{
		//WEB通信の為に操作をブロック.
		Transform topCanvas = SingletonBehaviour<DontDestroyObjects>.Instance.transform.Find("TopCanvas");
		MenuPanelObject panel = new MenuPanelObject(topCanvas, "WebPanel",
													new Vector3(0, 0, 0),
													new Vector2(Screen.width, Screen.height),
													Color.clear);

		// Captured before the request; nextInfo_ itself is reassigned only after the animation.
		MenuYaorozuEnhanceInfoDataList enhanceInfo = nextInfo_;

		Web.RequestYaorozuCompound request = new Web.RequestYaorozuCompound()
		{
			target_yaorozu_id = yaorozuData_.MasterId,
			target_rank = enhanceInfo.MasterData.rank_,
		};
		//限界突破リクエスト送信.
		yield return webOp_.ExecuteCoroutine(request);

		if ( webOp_.Result == MenuWebUtility<Web.RequestYaorozuCompound, Web.ResponseYaorozuCompound>.ResultId.Complete )
		{
			//成功した場合はここで限界突破の演出.
			//所持数から消費する.
			enhanceInfo.MaterialData.Count = enhanceInfo.MaterialData.Count - enhanceInfo.MasterData.needCount1_;

			//DBへ限界突破回数更新.
			yaorozuData_.SetRank(enhanceInfo.MasterData.rank_);
			foreach (MenuYaorozuEnhanceInfoDataList l in enhanceInfo_.Infos)
			{
				// Recomputed from the new rank for every step, not only the one just obtained.
				l.IsGet = yaorozuData_.EnhancedRank >= l.MasterData.rank_;
			}

			//演出
			//開始処理.
			EnhancePlateUtility nextPlate = plateCtrl_.PlateList.Find( (EnhancePlateUtility findData) => { return findData.EnhanceInfo.MasterData.rank_ == nextInfo_.MasterData.rank_; });
			// If no plate matches or StartChange returns false, the sounds and the wait are
			// skipped.
			if (nextPlate != null && nextPlate.StartChange())
			{
				//演出開始、演出中かどうかで判定を取る処理.
				//暗転.
				AudioManager.PlaySe(Se.SGavel, -1);
				yield return new UnityEngine.WaitForSeconds(1.0f);
				//アペンド.
				AudioManager.PlaySe(Se.SStamp, -1);

				//演出終了まで待機
				yield return new UnityEngine.WaitUntil(nextPlate.IsAfter);
			}

			nextInfo_ = enhanceInfo_.Infos.Find( (findData) => {return !findData.IsGet;});

			//表示を更新.
			plateCtrl_.UpdateEnhancePlate();
		}

		//WEB通信終了.
		UnityEngine.Object.Destroy(panel.Object);
	}
}
