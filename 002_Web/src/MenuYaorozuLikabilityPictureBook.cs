/*
 * Builds the likability picture book screen. ProcInitialize shows the tutorial if it was not yet
 * viewed, instantiates the cached prefab, waits for the shared data list, and fills in the
 * collection rate: entries with IsGetGrace over all entries. It then hands the list to
 * MenuYaorozuPictureBookSet, which calls SetupActionCallback for each entry. That callback creates
 * a cell whose click stores the entry as SelectInfo; callers read it and reset it with
 * ClearSelectInfo. SetActive does nothing until setup finishes, and FadeIn and FadeOut wait for
 * the animator to reach the Show or Hide state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using starling;
using System;
using System.Linq;

public class MenuYaorozuLikabilityPictureBook
{
	private Transform					parent_;
	private GridLayoutGroup				layoutGrp_;

	private MenuYaorozuInfo				selectInfo_;
    private CachedGameObject			cacheGrace_ = new CachedGameObject("UI/Yaorozu/PictureBook/GracePictureBook");
	private readonly MenuYaorozuPictureBookDataList dataList_;

	private ExButton					backBtn_;
	private ExButton					gotoBtn_;
	private MenuInOutAnimator			animator_;
	private bool						isSetup_;

	public MenuYaorozuLikabilityPictureBook(Transform parent, MenuYaorozuPictureBookDataList dataList)
	{
		parent_		= parent;
		dataList_	= dataList;
		isSetup_	= false;
	}

	public MenuInOutAnimator	Animator		{get{return animator_;}}
	public MenuYaorozuInfo	SelectInfo			{get{return selectInfo_;} }
	public bool					IsSetup			{get{return isSetup_;}}
	public ExButton				BackButton		{get{return backBtn_;}}
	public ExButton				GotoButton		{get{return gotoBtn_;}}

	public IEnumerator ProcInitialize()
	{
		var typeId = MenuTutorialImage.Type.LikabilityBook;
		if((Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(typeId) == false))
		{
			var tutoImg = MenuTutorialImage.GetTutorialImage(this.parent_.gameObject);
			tutoImg.Show(typeId);
		}

		this.isSetup_ = false;

		var animObj	= new MenuAnimatorObject(this.parent_, this.cacheGrace_.I, "GracePictureBook");
		this.animator_	= animObj.Animator;

		var root	= animObj.RootObject.transform;

		this.selectInfo_ = null;

		// 図鑑埋まり具合
		var numText	= root.Find("CollectionRate/NumberLeft") .GetComponent<TextMeshProUGUI>();
		var denText	= root.Find("CollectionRate/NumberRight").GetComponent<TextMeshProUGUI>();
		// The counts stay blank until the data list is ready.
		numText.text = string.Empty;
		denText.text = string.Empty;

		// 本体
		var posList			= root.Find("ContentsSpace/scroll/Viewport/List");
		this.layoutGrp_		= posList.GetComponent<GridLayoutGroup>();
		var rt				= this.layoutGrp_.transform as RectTransform;
		// The list starts with zero height; SetupList sets the real height once the cells are
		// added.
		rt.sizeDelta		= new Vector2(rt.sizeDelta.x, 0f);

		// The data list is built elsewhere over several frames, so everything below waits for its
		// IsSetup flag.
		yield return new WaitUntil(()=> dataList_.IsSetup);

		numText.text		= dataList_.DataList.Count(data=> data.CharacterData.Data.IsGetGrace).ToString();

		denText.text		= dataList_.DataList.Count.ToString();

		SetupList();

		this.backBtn_	= root.Find("Btn").GetComponent<ExButton>();
		this.gotoBtn_	= root.Find("GraceUnitBtn").GetComponent<ExButton>();

		this.SetActive(true);

		this.isSetup_ = true;

		yield return null;
	}

	private void SetupActionCallback(GridLayoutGroup grid, MenuYaorozuInfo info)
	{
		// Each entry gets its own cell under the grid, filled from the entry's character data.
		var component	= new MenuYaorozuLikabilityChara(grid.transform);
		component.Setup(info.CharacterData.Data);

		var clickCompo			= component.RootObject.AddComponent<MenuClickComponent>();
		clickCompo.ClickEvent	= ()=>
		{
			// A click only records the entry; acting on the choice is left to whoever polls
			// SelectInfo.
			selectInfo_ = info;
		};
		info.SetAttachObject(component.RootObject);
	}

	private void SetupList()
	{
		layoutGrp_.gameObject.AddComponent<Canvas>();
		layoutGrp_.gameObject.AddComponent<GraphicRaycaster>();
		var height = 0f;

		// The set computes its height from the entry count when Setup is called, so the height is
		// known before every cell exists.
		var table = new MenuYaorozuPictureBookSet(layoutGrp_, this.SetupActionCallback);
		table.Setup(this.dataList_.DataList);
		height += table.Height;

		// 最後に実施(するとスクロールバーがおかしくなるので）
		var rt				= this.layoutGrp_.transform as RectTransform;
		rt.sizeDelta		= new Vector2(rt.sizeDelta.x, height);
	}

	public void SetActive(bool isActive)
	{
		// Ignored before ProcInitialize completes, since animator_ and the buttons may not exist
		// yet.
		if(this.isSetup_ == false)return;

		if(isActive == true)
		{
			this.Animator.In();
		}
		else
		{
			this.Animator.Out();
		}
	}

	public void ClearSelectInfo()
	{
		this.selectInfo_ = null;
	}

	public IEnumerator FadeIn()
	{
		// Wait for ProcInitialize to finish, not only for the animator to exist, so the In call is
		// not dropped by SetActive.
		yield return new WaitWhile(()=> this.animator_ == null || this.isSetup_ == false);

		SetActive(true);

		// Return only once layer 0 is in the Show state, so callers can chain on a finished
		// fade-in.
		yield return new WaitWhile(() => !this.animator_.IsName(0, "Show"));
	}

	public IEnumerator FadeOut()
	{
		yield return new WaitWhile(()=> this.animator_ == null);

		SetActive(false);
		
		yield return new WaitWhile(()=> !this.animator_.IsName(0, "Hide"));
	}
}
