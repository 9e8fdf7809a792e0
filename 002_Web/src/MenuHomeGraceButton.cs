/*
 * Drives the home screen's grace menu, which has a picture book button opened in likability mode
 * and a compound button opened in grace matching mode. Two badges show how many grace matches are
 * currently possible. Opening, closing and click-to-close work as in the event menu, with
 * IsRequireClose polled each frame and SetActive switching the animation. The badge count is
 * computed once, by a coroutine started in the constructor; both badges stay hidden at zero until
 * it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuHomeGraceButton
{
	//-------------------------------------------------------------
	public enum Grace
	{
		Likability,
		Matching,
	}

	//-------------------------------------------------------------
	public MenuHomeGraceButton(Transform parent)
	{
		parent_ = parent;
		// One badge lives on the home screen and the other on the compound button; both always
		// receive the same count.
		matchingCntRoot1_ = parent_.Find("Home/CompoundNotice");
		SetMatchingCount(matchingCntRoot1_, 0);
		Transform trans = parent_.Find("GraceMenu");
		animator_ = new MenuInOutAnimator(trans.GetComponent<Animator>());
		Transform graceBtn = trans.Find("GraceBtn");
		Button button = graceBtn.Find("BtnPictureBook").GetComponent<Button>();
		button.onClick.AddListener(()=>{CallbackAction(Grace.Likability);});
		button = graceBtn.Find("BtnCompound").GetComponent<Button>();
		button.onClick.AddListener(()=>{CallbackAction(Grace.Matching);});
		matchingCntRoot2_ = button.transform.Find("CompoundNotice");
		SetMatchingCount(matchingCntRoot2_, 0);
		isActive_ = animator_.IsName(0, "In") || animator_.IsName(0, "Show");
		isBtnDown_ = false;
		// Limits how long the counting loop runs before it yields a frame.
		timeWatch_ = new MenuTimeWatcher(200.0);

		// The coroutine runs on a component attached to the grace menu object, because this class
		// is not a MonoBehaviour and cannot start one itself.
		MenuCoroutineComponent cpnt = trans.gameObject.AddComponent<MenuCoroutineComponent>();
		cpnt.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
	}

	//-------------------------------------------------------------
	public bool IsRequireClose()
	{
		// Same rule as the event menu: a press and a release both seen while active return true
		// once.
		if(isActive_)
		{
			if(Input.GetMouseButtonDown(0))
			{
				isBtnDown_ = true;
			}

			if(Input.GetMouseButtonUp(0) && isBtnDown_)
			{
				isBtnDown_ = false;
				return true;
			}
		}
		return false;
	}
	

	//-------------------------------------------------------------
	public void SetActive(bool isActive)
	{
		if(isActive)
		{
			animator_.In();
		}
		else
		{
			animator_.Out();
		}
		// Clearing the press flag drops any press that began before this change.
		isBtnDown_ = false;
		isActive_ = isActive;
	}

	//=============================================================
	// 非公開メンバ関数
	//=============================================================

	//-------------------------------------------------------------
	private void CallbackAction(Grace graceId)
	{
		switch(graceId)
		{
		case Grace.Likability:
			{
				// Both buttons open the picture book scene; only the mode handed over through
				// DeliverObject differs.
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuPictureBookManager.DeliverParam(MenuPictureBookManager.Mode.Likability);
				MenuManager.LoadStart(MenuManager.Scene.PictureBook);
			}
			break;

		case Grace.Matching:
			{
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuPictureBookManager.DeliverParam(MenuPictureBookManager.Mode.GraceMatching);
				MenuManager.LoadStart(MenuManager.Scene.PictureBook);
			}
			break;
		}
	}

	//-------------------------------------------------------------
	private void SetMatchingCount(Transform parent, int count)
	{
		// A zero count hides the whole badge; any other count shows it with the number.
		TextMeshProUGUI text = parent.Find("Text").GetComponent<TextMeshProUGUI>();
		text.text = count.ToString();
		parent.gameObject.SetActive(count != 0);
	}

	//-------------------------------------------------------------
	private IEnumerator SetupCoroutine()
	{
		List<GraceMatchingData> graceDataList = GraceMatchingBundle.DataList;
		MenuYaorozuPictureBookDataList yaorozuDataList = new MenuYaorozuPictureBookDataList();
		// The character list loads asynchronously, so counting waits until IsSetup turns true.
		yaorozuDataList.Setup();
		yield return new WaitUntil(()=>{return yaorozuDataList.IsSetup;});

		// Only the character data of each listed entry is needed for the match test.
		List<YaorozuData> yaorozuList = yaorozuDataList.DataList.Select(item => item.CharacterData.Data).ToList();
		int count = 0;
		var nowTime = System.DateTime.Now;
		timeWatch_.Set();
		foreach(var graceData in graceDataList)
		{
			// Entries already marked as matching are skipped; every other entry that
			// IsMatchingData accepts against the characters adds one.
			if(graceData.IsMatching) continue;
			if(GraceMatchingBundle.IsMatchingData(graceData.MasterData, yaorozuList))
			{
				++count;
			}
			// When the watcher runs over its limit, the loop resets it and yields a frame, so a
			// long list is spread across frames instead of stalling one.
			if(timeWatch_.IsOver())
			{
				timeWatch_.Set();
				yield return null;
			}
		}
		// Both badges get the final count together; until then they keep the zero set in the
		// constructor.
		SetMatchingCount(matchingCntRoot1_, count);
		SetMatchingCount(matchingCntRoot2_, count);
		yield break;
	}

	//-------------------------------------------------------------
	private bool IsValidYaorozu(MenuYaorozuMasterHolder yaoMasterAll, MenuEventMasterHolder evMasterAll, int yaorozuId, System.DateTime nowTime)
	{
		// Accepts a character only if its master entry exists and has a non-zero picture book id.
		// If it is tied to an event, that event must exist and must have started by nowTime; a
		// start one hour after nowTime rejects it.
		YaorozuMasterData yaoMaster = yaoMasterAll.Get(yaorozuId);
		if(yaoMaster == null) return false;
		if(yaoMaster.pictureBookId_ == 0) return false;
		if(yaoMaster.eventId_ != 0)
		{
			EventMasterData eventMaster = evMasterAll.Get(yaoMaster.eventId_);
			if(eventMaster == null) return false;
			if(nowTime.CompareTo(eventMaster.StartDate) < 0) return false;
		}
		return true;
	}

	//-------------------------------------------------------------
	private Transform parent_ = null;
	private MenuInOutAnimator animator_ = null;
	private bool isActive_ = false;
	private bool isBtnDown_ = false;
	private MenuTimeWatcher timeWatch_ = null;
	private Transform matchingCntRoot1_ = null;
	private Transform matchingCntRoot2_ = null;

} // MenuHomeGraceButton
