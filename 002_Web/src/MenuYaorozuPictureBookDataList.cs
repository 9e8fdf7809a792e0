using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds, over several frames, the list of characters shown in the picture book. Setup runs
/// SetupCoroutine as a stream. The coroutine waits for the yaorozu and event masters to load and
/// collects masters with a nonzero pictureBookId_ that belong to an already-started event or to no
/// event. It wraps each one with the user's likability and sorts them by descending pictureBookId_.
/// IsSetup is false while this runs, and readers wait on it.
/// </summary>
public class MenuYaorozuPictureBookDataList : RunningStream
{
	private MenuTimeWatcher	timeWatch_;
	private List<MenuYaorozuInfo> dataList_;
	private bool			isSetup_;

	public MenuYaorozuPictureBookDataList()
	{
		dataList_		= new List<MenuYaorozuInfo>();
		isSetup_		= false;
		// Reset with Set and checked with IsOver in the loops below, so the coroutine yields a
		// frame whenever the watcher reports its budget is used up.
		this.timeWatch_	= new MenuTimeWatcher(200d);
	}

	public List<MenuYaorozuInfo> DataList			{get{return dataList_;}}
	public bool					 IsSetup			{get{return isSetup_;}}

	public void Setup()
	{
		// Cleared at once, before the stream starts, so readers waiting on IsSetup do not take the
		// old list during a rebuild.
		this.isSetup_ = false;
		
		RunStream(SetupCoroutine);
	}

	private IEnumerator SetupCoroutine()
	{
		this.isSetup_ = false;
		this.dataList_.Clear();

		var yaoMasters = MenuResidentData.YaorozuMaster;
		if(yaoMasters.IsLoad == false)
		{
			yield return new WaitUntil(()=> yaoMasters.IsLoad);
		}
		var evMasters = MenuResidentData.EventMaster;
		if(evMasters.IsLoad == false)
		{
			yield return new WaitUntil(()=> evMasters.IsLoad);
		}

		var yaoMasterList = new List<YaorozuMasterData>();
		IEnumerable<YaorozuMasterData> dataEnum = null;

		// 開始済みのイベントと、イベント外のものを見る
		this.timeWatch_.Set();
		var nowTime = System.DateTime.Now;
		foreach(var evMaster in evMasters.Values)
		{
			// Events whose StartDate is still ahead of the local clock are skipped, so their
			// characters stay out of the book.
			if(nowTime.CompareTo(evMaster.StartDate) < 0)continue;

			dataEnum = yaoMasters.Values.Where(data=> (evMaster.id_ == data.eventId_)
												  &&  (data.pictureBookId_ != 0));
			yaoMasterList.AddRange(dataEnum);

			if(this.timeWatch_.IsOver() == true)
			{
				this.timeWatch_.Set();
				yield return null;
			}
		}
		// Characters outside any event, where eventId_ is 0, are always included.
		dataEnum = yaoMasters.Values.Where(data => (data.eventId_ == 0)
												  &&(data.pictureBookId_ != 0));
		yaoMasterList.AddRange(dataEnum);
		this.timeWatch_.Set();

		foreach(var yaoMaster in yaoMasterList)
		{
			var yaorozu = new YaorozuData(yaoMaster, null);
			// Each entry carries the user's current likability for that character, looked up by
			// the character id.
			var likeVal = LoadUserData.User.YaorozuLikabilityList.GetLikability(yaoMaster.character_.id_);
			yaorozu.SetLikability(likeVal);

			var characterData = new MenuCharacterData(yaorozu, -1);

			dataList_.Add(new MenuYaorozuInfo(characterData));

			if(this.timeWatch_.IsOver() == true)
			{
				this.timeWatch_.Set();
				yield return null;
			}
		}

		// Sorted only after every entry is added, so the list is complete and ordered by the time
		// IsSetup turns true.
		dataList_.Sort((a,b)=> MenuProperty.Descending(a.CharacterData.Data.masterData_.pictureBookId_,
													   b.CharacterData.Data.masterData_.pictureBookId_));

		this.isSetup_ = true;

		yield return null;
	}
}
