/*
 * Front end for the map's action-point UI. Each public coroutine or method forwards to one of
 * several window components, most found lazily under this object. The get-item window is found
 * under the DontDestroyObjects singleton, and the item-saving window under MapBody's interior
 * objects. Callers yield the returned coroutines to wait for a window's sequence and receive
 * choices through the callbacks they pass in. The treasure-box and gathering animations share a
 * flag with OpenGetItemWindow, so the get-item window gets opened even when nothing opened it
 * during the animation. The likability dialog is built on first use and then reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class MapActionHud : SingletonBehaviour<MapActionHud>
{
	/// <summary>
	/// Finders cache each window component after lookup. The item-saving finder uses a fixed path
	/// under MapBody's interior objects; the others search under this object or under the
	/// DontDestroyObjects singleton.
	/// </summary>
	private CachedComponentFinder<MapActionTreasureBoxWindow> cachedTreasureBox_ = new CachedComponentFinder<MapActionTreasureBoxWindow>(string.Empty);

	private CachedComponentFinder<MapActionGatheringWindow> cachedGatheing_ = new CachedComponentFinder<MapActionGatheringWindow>(string.Empty);

	private CachedComponentFinder<MapActionShopWindow> cachedShop_ = new CachedComponentFinder<MapActionShopWindow>(string.Empty);

	private CachedComponentFinder<MapActionBlacksmithWindow> cachedBlackSmith_ = new CachedComponentFinder<MapActionBlacksmithWindow>(string.Empty);

	private CachedComponentFinder<MapActionEnhanceWindow> cachedEnhance_ = new CachedComponentFinder<MapActionEnhanceWindow>(string.Empty);

	private CachedComponentFinder<MapActionCommunicationWindow> cachedCommunication_ = new CachedComponentFinder<MapActionCommunicationWindow>(string.Empty);

	private CachedComponentFinder<MapActionStoreMessageWindow> cachedStoreMessage_ = new CachedComponentFinder<MapActionStoreMessageWindow>(string.Empty);

	private CachedComponentFinder<MapActionGetItemWindow> cachedGetItem_ = new CachedComponentFinder<MapActionGetItemWindow>(string.Empty);

	private CachedComponentFinder<MapActionItemSavingWindow> cachedUseItemSaving_ = new CachedComponentFinder<MapActionItemSavingWindow>("MapHudCanvas/ActionPointWindowItemSaving");

	private CachedComponentFinder<MapActionStandbyRoom> cachedStandbyRoom_ = new CachedComponentFinder<MapActionStandbyRoom>(string.Empty);

	/// <summary>
	/// Built on first access through LikabilityUp and kept for every later call.
	/// </summary>
	private LikabilityUpDialog cachedLikabilityUp_;

	/// <summary>
	/// Set by OpenGetItemWindow and cleared at the start of each treasure-box or gathering
	/// animation, so those coroutines can tell afterwards whether the window was already opened
	/// while the animation played.
	/// </summary>
	private bool isCallOpenGetItem_;

	private MapActionTreasureBoxWindow TreasureBox => cachedTreasureBox_.GetComponentInChildren(base.transform);

	private MapActionGatheringWindow Gatheing => cachedGatheing_.GetComponentInChildren(base.transform);

	private MapActionShopWindow Shop => cachedShop_.GetComponentInChildren(base.transform);

	private MapActionBlacksmithWindow Blacksmith => cachedBlackSmith_.GetComponentInChildren(base.transform);

	private MapActionEnhanceWindow Enhance => cachedEnhance_.GetComponentInChildren(base.transform);

	private MapActionCommunicationWindow Communication => cachedCommunication_.GetComponentInChildren(base.transform);

	private MapActionStoreMessageWindow StoreMessage => cachedStoreMessage_.GetComponentInChildren(base.transform);

	/// <summary>
	/// Resolves to null whenever the DontDestroyObjects singleton is not valid.
	/// </summary>
	private MapActionGetItemWindow GetItem => SingletonBehaviour<DontDestroyObjects>.IsValid ? cachedGetItem_.GetComponentInChildren(SingletonBehaviour<DontDestroyObjects>.Instance.transform) : null;

	private MapActionItemSavingWindow UsetItemSaving => cachedUseItemSaving_.GetComponentInChildren(SingletonBehaviour<MapBody>.Instance.InteriorObjects);

	private MapActionStandbyRoom StandbyRoom => cachedStandbyRoom_.GetComponentInChildren(base.transform);

	private LikabilityUpDialog LikabilityUp
	{
		get
		{
			// Assigns the cache in the same expression, so CreateLikabilityDialog runs only while
			// the cache is still null.
			return cachedLikabilityUp_ ?? (cachedLikabilityUp_ = CreateLikabilityDialog());
		}
	}

	private LikabilityUpDialog CreateLikabilityDialog()
	{
		// Looks up the child named LikabilityUp and passes the grace and item dialogs from
		// MapGraceDialogHolder, each of which falls back to a default.
		return LikabilityUpDialog.Create(base.transform.Find("LikabilityUp"), MapGraceDialogHolder.GetGraceDialogOrDefault(), MapGraceDialogHolder.GetItemDialogOrDefault());
	}

	/// <summary>
	/// True from the moment the get-item window is opened until that window reports IsOpenEnd.
	/// </summary>
	public bool IsGetItemOpen => !GetItem.IsOpenEnd;

	public void SetUp()
	{
		// Treasure box and standby room are set up only when MapBody.IsMultiConnect is set;
		// otherwise SetUp does nothing.
		if (MapBody.IsMultiConnect)
		{
			TreasureBox.SetUp();
			StandbyRoom.SetUp();
		}
	}

	public IEnumerator OpenTreasureBoxWindow(MapActionTreasureBoxMasterData masterData, int useItemNum, bool noNeedItem, Action<MapActionTreasureBoxWindow.OpenType> resultCallback)
	{
		yield return TreasureBox.OpenWindow(masterData, useItemNum, noNeedItem, resultCallback);
	}

	public IEnumerator OpenMultiTreasureBoxWindow(MapAction action, MapActionMultiTreasureBoxMasterData masterData, Action<MapActionTreasureBoxWindow.OpenType> resultCallback)
	{
		yield return TreasureBox.OpenMultiWindow(action, masterData, resultCallback);
	}

	public IEnumerator PlayTreasureBoxAnimation(MapActionTreasureBoxType type, bool isUnlock)
	{
		// Cleared first so that any OpenGetItemWindow call made while the animation plays can be
		// detected afterwards.
		isCallOpenGetItem_ = false;
		yield return TreasureBox.PlayAnimation(type, isUnlock);
		// Opens the window only if nothing did during the animation, then waits until IsOpenEnd
		// turns true, so the caller resumes only after the window has finished.
		if (!isCallOpenGetItem_)
		{
			OpenGetItemWindow();
		}
		yield return new WaitWhile(() => !GetItem.IsOpenEnd);
	}

	public IEnumerator OpenGatheringWindow(MapActionGatheringMasterData data, bool isNoNeedItem, Action<bool> resultCallback)
	{
		yield return Gatheing.OpenWindow(data, isNoNeedItem, resultCallback);
	}

	public IEnumerator PlayGatheringAnimation(MapActionGatheringType type)
	{
		// Same pattern as PlayTreasureBoxAnimation: clear the flag, animate, open if still
		// unopened, then wait for the window to finish.
		isCallOpenGetItem_ = false;
		yield return Gatheing.PlayAnimation(type);
		if (!isCallOpenGetItem_)
		{
			OpenGetItemWindow();
		}
		yield return new WaitWhile(() => !GetItem.IsOpenEnd);
	}

	public IEnumerator OpenInnWindow(int charaId, string message, int useZenny, Action<bool> resultCallback = null)
	{
		// With game data loaded, the apply button is enabled only if the player can pay. For
		// example, 100 Zenny against a cost of 150 disables it, while 150 against 150 enables it.
		if (MapBody.GetGameData() != null)
		{
			StoreMessage.ApplyButton.interactable = (LoadUserData.Player.Zenny >= useZenny);
		}
		yield return StoreMessage.OpenWindow(MapActionStoreMessageWindow.StoreType.Inn, charaId, message, resultCallback);
	}

	public IEnumerator OpenShopWindow(int charaId, string message, Action<bool> resultCallback)
	{
		yield return StoreMessage.OpenWindow(MapActionStoreMessageWindow.StoreType.Shop, charaId, message, resultCallback);
	}

	public IEnumerator OpenShopList(MapActionShopMasterData shopData, int actionPointId, int actionPointUniqueId, Action<MapActionShopBuyDialog.BuyInfo> onFinished)
	{
		yield return Shop.OpenShopList(shopData, actionPointId, actionPointUniqueId, onFinished);
	}

	public IEnumerator OpenBlacksmithWindow(int charaId, string message, Action<bool> resultCallback)
	{
		yield return StoreMessage.OpenWindow(MapActionStoreMessageWindow.StoreType.Blacksmith, charaId, message, resultCallback);
	}

	public IEnumerator OpenBlacksmithList(MapActionBlacksmithMasterData data, int actionPointId, int actionPointUniqueId, Action<MapActionBlacksmithWindow.ReinforceInfo> onReinforce)
	{
		// SetUp receives the action-point ids before Open, so the window already has them when the
		// list is shown.
		Blacksmith.SetUp(actionPointId, actionPointUniqueId);
		yield return Blacksmith.Open(data, onReinforce);
	}

	public void OpenBlacksmithResult()
	{
		Blacksmith.OpenResult();
	}

	public IEnumerator OpenCommunicationPresentWindow(int actionPointId, string message, MapActionCommunicationMasterData data, Action<MapActionCommunicationWindow.State> result)
	{
		yield return Communication.OpenPresentWindow(actionPointId, message, data, result);
	}

	public IEnumerator OpenCommunicationReaction(int yaorozuId, int oldLikability, Action<CommunicationReactionType> result)
	{
		yield return Communication.OpenReaction(yaorozuId, oldLikability, result);
	}

	public IEnumerator HideCommunicationWindow()
	{
		yield return Communication.HideWindow();
	}

	public IEnumerator CloseStoreWindow()
	{
		yield return StoreMessage.CloseWindow();
	}

	public void SetGetItemFailed(string failedMessageTextId, bool isBreak = false)
	{
		GetItem.SetFailed(failedMessageTextId, isBreak);
	}

	public void SetGetItemMimic(int actionPointId, int actionId, int enemyGroupId)
	{
		GetItem.SetMimic(actionPointId, actionId, enemyGroupId);
	}

	public void SetGetItemWindow(Web.Reward reward)
	{
		GetItem.SetItem(reward);
	}

	public void OpenGetItemWindow()
	{
		// Marks the open so the animation coroutines do not open the window a second time.
		isCallOpenGetItem_ = true;
		GetItem.Open();
	}

	public IEnumerator WaitForGetItemWindow(Web.Reward reward)
	{
		// A null reward shows nothing. Otherwise the reward is expanded into drop items with Zenny
		// included, and each drop gets its own window, opened and awaited in turn. A list of three
		// drops therefore shows three windows one after another.
		if (reward != null)
		{
			List<DropItemData> dropList = reward.ToDropItemList(isIncludeZenny: true);
			foreach (DropItemData drop in dropList)
			{
				GetItem.SetItem(drop);
				OpenGetItemWindow();
				yield return new WaitWhile(() => IsGetItemOpen);
			}
		}
	}

	public IEnumerator OpenStandbyRoom(int apLocalVariableId, int charaId, MapActionType type, Action<bool> result)
	{
		yield return StandbyRoom.Show(apLocalVariableId, charaId, type, result);
	}

	public IEnumerator OpenEnhanceIntroWindow(int charaId, string message, Action<bool> resultCallback)
	{
		yield return StoreMessage.OpenWindow(MapActionStoreMessageWindow.StoreType.Enhance, charaId, message, resultCallback);
	}

	public IEnumerator OpenEnhanceWindow(MapActionEnhanceMasterData enhanceData, int actionPointId, int actionPointUniqueId, Action onEnhance, Action showHeader)
	{
		yield return Enhance.OpenEnhanceWindow(enhanceData, actionPointId, actionPointUniqueId, onEnhance, showHeader);
	}

	public IEnumerator OpenLikabilityUpWindow(Web.Reward.Likability likability, int oldLikability, Action didOpended = null)
	{
		if (didOpended != null)
		{
			// FirstOrDefault ends the subscription after the dialog's first open notification, so
			// didOpended runs at most once for this call.
			LikabilityUp.DidOpenedObservable.FirstOrDefault().Subscribe(delegate
			{
				didOpended();
			});
		}
		yield return LikabilityUp.WaitForLikabilityUpAnimation(likability, oldLikability);
	}

	public void SetUseItemSavingWindow(MapItemData useItemData)
	{
		UsetItemSaving.SetupItemSavingWindow(useItemData);
	}

	public IEnumerator OpenUseItemSavingWindow()
	{
		// Opens the window, then waits until it reports IsOpenEnd.
		UsetItemSaving.Open();
		yield return new WaitWhile(() => !UsetItemSaving.IsOpenEnd);
	}

	public bool IsShowStandbyRoom()
	{
		return StandbyRoom.IsShow;
	}
}
