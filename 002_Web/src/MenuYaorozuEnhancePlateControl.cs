/*
 * Lays out up to ten plates in StatusList, one for each step in MenuYaorozuEnhanceInfo.Infos,
 * named StatusRank00 to StatusRank09, with arrows between them. Each step gets a plate made from
 * its first change entry, and that plate receives its arrow and its disabled overlay; unused slots
 * have both hidden. UpdateEnhancePlate disables plates until their step is obtained and keeps
 * obtained plates in their after state. It runs at the end of Initialize and again after each
 * successful enhancement.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class MenuYaorozuEnhancePlateControl
{
	//プレート描画先.
	private Transform parent_;
	private ExButton applyBtn_;
	private MenuPanelObject panel_;

	private UnityEngine.UI.Text materialCnt_;

	private readonly MenuYaorozuEnhanceInfo enhanceInfo_;
	private List<EnhancePlateUtility> enhancePlate_;

	public MenuYaorozuEnhancePlateControl(Transform parent, MenuYaorozuEnhanceInfo enhanceInfo)
	{
		parent_ = parent;
		enhanceInfo_ = enhanceInfo;
		enhancePlate_ = new List<EnhancePlateUtility>();
	}

	public List<EnhancePlateUtility> PlateList
	{
		get { return enhancePlate_; }
	}

	//レイアウトの初期化処理.
	public void Initialize()
	{
		enhancePlate_.Clear();

		// Steps beyond the tenth get no plate.
		const int MAX_PLATE_NUM = 10;
		for (int i = 0; i < MAX_PLATE_NUM; ++i)
		{
			// Plate i pairs with arrow i-1; for example, StatusRank02 uses Arrow01.
			Transform arrow = parent_.Find(string.Format("Arrow{0:00}", i - 1));
			Transform disableParts = parent_.Find(string.Format("StatusRank{0:00}/DisabledParts", i));

			//表示分.
			if ( i < enhanceInfo_.Infos.Count )
			{
				//Arrowは1スタートなのでPathの調整が必要.
				string plate = string.Format("StatusRank{0:00}/PosStatusSpace", i);
				EnhancePlateUtility enhancePlate = MakeEnhancePlate(
					parent_.Find(plate), enhanceInfo_.Infos[i]);

				//そうとは信じたいが、もし作成できなければ.
				if ( enhancePlate == null ) continue;

				enhancePlate.SetupDisableInfo(
					arrow,
					disableParts
				);

				enhancePlate_.Add(enhancePlate);
			}
			//非表示分.
			else
			{
				if (arrow != null)
				{
					arrow.gameObject.SetActive(false);
				}

				if (disableParts != null)
				{
					disableParts.gameObject.SetActive(false);
				}
			}
		}

		UpdateEnhancePlate();
	}

	//プレートを生成.
	private EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
	{
		// The first change entry decides the plate kind; a step with no entries yields null and is
		// skipped.
		IMenuYaorozuEnhanceInfoData firstData = enhanceInfo.DataList.FirstOrDefault();
		if (firstData == null) return null;

		return firstData.MakeEnhancePlate( parent, enhanceInfo );
	}

	//次の強化データを反映.
	public void UpdateEnhancePlate()
	{
		bool isGet = true;
		// Each plate is set from its own IsGet, independent of the plates before it.
		foreach( EnhancePlateUtility plate in enhancePlate_ )
		{
			isGet = plate.EnhanceInfo.IsGet;
			plate.SetDisable( !isGet );

			//取得したものは後の状態を表示し続ける.
			if ( isGet )
			{
				plate.SetAfter();
			}
		}
	}
}
