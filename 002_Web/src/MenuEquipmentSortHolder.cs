/*
 * Builds a sortable list of menu entries from the user's owned equipment and keeps a per-category
 * list of the same entries in the same order. Setup fills both lists from the loaded user data.
 * SortBy picks one of the static comparisons, raises IsSorting and hands the sort and the category
 * rebuild to a thread-pool worker, which clears IsSorting when it finishes. The worker clears and
 * refills the category lists in place, so a reader should wait until IsSorting is false before
 * using GetCategoryData. Every comparison except SortByAuto ends in a chain of tie-breakers that
 * finishes on UniqueId through SortByNew.
 */
using System.Collections.Generic;
using System.Threading;

public class MenuEquipmentSortHolder
{
	/// <summary>
	/// Full entry list; SortBy hands the chosen comparison to it through SetSort, and the worker
	/// later calls its Sort.
	/// </summary>
	private MenuSortableData<MenuEquipmentInfo> holder_;

	/// <summary>
	/// Per-category views of holder_'s list, one for each category registered in the constructor,
	/// rebuilt after Setup and after every sort.
	/// </summary>
	private Dictionary<EquipmentCategory, List<MenuEquipmentInfo>> dict_;

	/// <summary>
	/// Set true by SortBy before the worker is queued, and set back to false by the worker only
	/// after the category lists are rebuilt.
	/// </summary>
	private bool isSorting_;

	public MenuEquipmentSortHolder()
	{
		holder_ = new MenuSortableData<MenuEquipmentInfo>();
    
    // Every category gets an empty list up front, so the rebuild loops and GetCategoryData can
    // index dict_ without a missing-key check; a category not registered here has no list, and its
    // indexer lookup throws KeyNotFoundException.
    dict_ = new Dictionary<EquipmentCategory, List<MenuEquipmentInfo>>();
    dict_[EquipmentCategory.Katana] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.Polearm] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.Fighting] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.Throwing] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.Ritual] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.Book] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.Firearm] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.HeavyCloth] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.LightCloth] = new List<MenuEquipmentInfo>();
    dict_[EquipmentCategory.None] = new List<MenuEquipmentInfo>();

		isSorting_ = false;
	}

	public MenuSortableData<MenuEquipmentInfo> Holder { get { return holder_; } }

	public Dictionary<EquipmentCategory, List<MenuEquipmentInfo>>.KeyCollection Keys { get { return dict_.Keys; } }

	public bool IsSorting { get { return isSorting_; } }

	public void Setup()
	{
		// Clearing first means a repeated Setup reflects the current user data instead of
		// appending duplicates.
		holder_.DataList.Clear();
		
		foreach(MenuEquipmentData data in Singleton<LoadUserData>.Instance.Data.EquipmentList.Values)
		{
			MenuEquipmentInfo info = new MenuEquipmentInfo();
			info.SetEquipmentData(data);
			holder_.DataList.Add(info);
		}

		// カテゴリ分けしておく
		foreach(var key in dict_.Keys)
		{
			// Each category list is emptied and refilled from holder_ in holder_'s current order,
			// keeping only entries whose Category equals the key.
			dict_[key].Clear();
			dict_[key].AddRange(holder_.DataList.WhereOrEmpty(data => data.EquipmentData.Data.Category == key));
		}
	}

	/// <summary>
	/// A sort type not handled by the switch leaves the previous comparison in place, but a re-sort
	/// is still queued.
	/// </summary>
	public void SortBy(MenuProperty.SortType sortType)
	{
		switch(sortType)
		{
			case MenuProperty.SortType.Id:
			holder_.SetSort(SortById);
			break;

			case MenuProperty.SortType.Element:
			holder_.SetSort(SortByElement);
			break;

			case MenuProperty.SortType.Rarity:
			holder_.SetSort(SortByRarity);
			break;

			case MenuProperty.SortType.Level:
			holder_.SetSort(SortByLevel);
			break;

			case MenuProperty.SortType.NativeStrength:
			holder_.SetSort(SortByStrength);
			break;

			case MenuProperty.SortType.NativeHp:
			holder_.SetSort(SortByHP);
			break;

			case MenuProperty.SortType.NativeSp:
			holder_.SetSort(SortBySP);
			break;

			case MenuProperty.SortType.NativeHit:
			holder_.SetSort(SortByHit);
			break;

			case MenuProperty.SortType.New:
			holder_.SetSort(SortByNew);
			break;
		}

		// Raised before queuing, so a caller checking IsSorting right after SortBy sees true even
		// if the worker has not started yet.
		isSorting_ = true;
		// The holder passes itself as the state object, which ThreadProc type-checks before using
		// it.
		ThreadPool.QueueUserWorkItem(ThreadProc, this);
	}

	public List<MenuEquipmentInfo> GetCategoryData(EquipmentCategory categoryId)
	{
		return dict_[categoryId];
	}

	/// <summary>
	/// Runs on a thread-pool thread: it sorts the full list, then rebuilds each category list from
	/// the sorted result so the category views follow the new order, and only then clears
	/// isSorting_.
	/// </summary>
	private static void ThreadProc(System.Object stateInfo)
	{
		if(stateInfo is MenuEquipmentSortHolder)
		{
			MenuEquipmentSortHolder sorter = stateInfo as MenuEquipmentSortHolder;

			sorter.holder_.Sort();
      
      foreach(var key in sorter.dict_.Keys)
      {
        sorter.dict_[key].Clear();
			  sorter.dict_[key].AddRange(sorter.holder_.DataList.WhereOrEmpty(data => data.EquipmentData.Data.Category == key));
      }

			sorter.isSorting_ = false;
		}
	}

	/// <summary>
	/// Compares MasterId through MenuProperty.Ascending; two entries with the same MasterId fall
	/// through to the UniqueId comparison in SortByNew.
	/// </summary>
	public static int SortById(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;
    
    result = MenuProperty.Ascending(aData.MasterId, bData.MasterId);
    if(result != 0) {
      return result;
    }

		return SortByNew(aInfo, bInfo);
	}

	/// <summary>
	/// Compares Level, then MasterId, then UniqueId; MasterId is consulted only when both Levels
	/// are equal.
	/// </summary>
	public static int SortByLevel(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.Level, bData.Level);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Ascending(aData.MasterId, bData.MasterId);
		if(result != 0)
		{
			return result;
		}

		return SortByNew(aInfo, bInfo);
	}

	/// <summary>
	/// Compares the priority returned by MenuProperty.ElementalPriority rather than the raw
	/// Element, then Level, Rarity, MasterId and UniqueId. Rarity is cast to int so it can use the
	/// shared int comparers.
	/// </summary>
	public static int SortByElement(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		int aElemPriority = MenuProperty.ElementalPriority(aData.Element);
		int bElemPriority = MenuProperty.ElementalPriority(bData.Element);

		result = MenuProperty.Ascending(aElemPriority, bElemPriority);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending(aData.Level, bData.Level);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending((int)aData.Rarity, (int)bData.Rarity);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Ascending(aData.MasterId, bData.MasterId);
		if(result != 0)
		{
			return result;
		}

		return SortByNew(aInfo, bInfo);
	}

	/// <summary>
	/// Compares Rarity, Level, element priority, MasterId and UniqueId in turn; for example, two
	/// entries with equal Rarity and Level but different elements are ordered by element priority.
	/// </summary>
	public static int SortByRarity(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending((int)aData.Rarity, (int)bData.Rarity);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending(aData.Level, bData.Level);
		if(result != 0)
		{
			return result;
		}

		int aElemPriority = MenuProperty.ElementalPriority(aData.Element);
		int bElemPriority = MenuProperty.ElementalPriority(bData.Element);

		result = MenuProperty.Ascending(aElemPriority, bElemPriority);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Ascending(aData.MasterId, bData.MasterId);
		if(result != 0)
		{
			return result;
		}

		return SortByNew(aInfo, bInfo);
	}

	/// <summary>
	/// Compares Strength; equal Strength falls through to SortByCommonItem.
	/// </summary>
	public static int SortByStrength(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.Strength, bData.Strength);
		if(result != 0)
		{
			return result;
		}

		return SortByCommonItem(aInfo, bInfo);
	}

	/// <summary>
	/// Compares Hp; equal Hp falls through to SortByCommonItem.
	/// </summary>
	public static int SortByHP(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.Hp, bData.Hp);
		if(result != 0)
		{
			return result;
		}

		return SortByCommonItem(aInfo, bInfo);
	}

	/// <summary>
	/// Compares Sp; equal Sp falls through to SortByCommonItem.
	/// </summary>
	public static int SortBySP(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.Sp, bData.Sp);
		if(result != 0)
		{
			return result;
		}

		return SortByCommonItem(aInfo, bInfo);
	}

	/// <summary>
	/// Compares HitNum; equal HitNum falls through to SortByCommonItem.
	/// </summary>
	public static int SortByHit(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.HitNum, bData.HitNum);
		if(result != 0)
		{
			return result;
		}

		return SortByCommonItem(aInfo, bInfo);
	}

	/// <summary>
	/// Last tie-breaker for every chain except SortByAuto; it compares UniqueId alone, so two
	/// entries compare equal here only if they share a UniqueId.
	/// </summary>
	public static int SortByNew(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		return MenuProperty.Descending(aData.UniqueId, bData.UniqueId);
	}

	/// <summary>
	/// Not chosen by SortBy. It compares Level, Strength, Hp, Sp, HitNum and Rarity in turn, and
	/// when all six match it returns RandomUtility.Range(-1, 1) instead of looking at MasterId or
	/// UniqueId.
	/// </summary>
	public static int SortByAuto(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.Level, bData.Level);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending(aData.Strength, bData.Strength);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending(aData.Hp, bData.Hp);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending(aData.Sp, bData.Sp);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending(aData.HitNum, bData.HitNum);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending((int)aData.Rarity, (int)bData.Rarity);
		if(result != 0)
		{
			return result;
		}

		return RandomUtility.Range(-1, 1);
	}

	/// <summary>
	/// Shared tail for the stat sorts: Level, Rarity, element priority, MasterId, then UniqueId
	/// through SortByNew. For example, two entries with equal Level and Rarity are ordered by
	/// element priority before MasterId is checked.
	/// </summary>
	private static int SortByCommonItem(MenuEquipmentInfo aInfo, MenuEquipmentInfo bInfo)
	{
		int result;

		EquipmentData aData = aInfo.EquipmentData.Data;
		EquipmentData bData = bInfo.EquipmentData.Data;

		result = MenuProperty.Descending(aData.Level, bData.Level);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Descending((int)aData.Rarity, (int)bData.Rarity);
		if(result != 0)
		{
			return result;
		}

		int aElemPriority = MenuProperty.ElementalPriority(aData.Element);
		int bElemPriority = MenuProperty.ElementalPriority(bData.Element);

		result = MenuProperty.Ascending(aElemPriority, bElemPriority);
		if(result != 0)
		{
			return result;
		}

		result = MenuProperty.Ascending(aData.MasterId, bData.MasterId);
		if(result != 0)
		{
			return result;
		}

		return SortByNew(aInfo, bInfo);
	}
}
