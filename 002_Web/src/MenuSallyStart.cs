/*
 * Starts a sortie from the menu into a quest or a free map, solo or multi player, and sends the
 * player back to a main scene when it ends. Each subclass's Execute puts the map loader in Single
 * mode and runs its Load coroutine. Once that finishes, it flags the current party as out and
 * builds start data, either from a suspended run or from the chosen members, assists and helper.
 * It then hands MapBodyStarter an end callback. For a finished, uninterrupted result, the callback
 * clears the flag, may set a deliver parameter for the menu, and loads Menu; otherwise it loads
 * Title. The multi variants also create chat logs at start and leave the room and lobby before the
 * scene change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared base for the four sortie starters. Execute returns a coroutine, and the helpers act on
/// singleton state that the menu also uses.
/// </summary>
public abstract class MenuSallyStartBase
{
	public abstract IEnumerator Execute();

	protected void MakeMultiChatLogs()
	{
		// Called by the multi paths before MapBodyStarter.Start. The multi end coroutines destroy
		// the MultiChatLogs instance again.
		DontDestroyObjects.CreateMultiChatLogsOrSkip();
	}

	protected void SetSallyPartyFlag(bool isTrue)
	{
		// The party is looked up by the index kept in local menu data, not by the PartyNo carried
		// in the sortie parameters.
		int currentPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
		PartyData partyData = Singleton<LoadUserData>.Instance.Data.PartyList[currentPartyIndex];
		// Empty slots are null and skipped, and every other member gets the flag. It is set to
		// true on departure and to false only when a finished result comes back.
		foreach (MenuCharacterData menuCharacterData in partyData.YaorozuList)
		{
			if (menuCharacterData != null)
			{
				menuCharacterData.InSally = isTrue;
			}
		}
	}
}

public class MenuSallyStartFreeMap : MenuSallyStartBase
{
	public MenuSallyStartFreeMap(MenuSallyParam.FreeMapSelect param)
	{
		this.param_ = param;
	}

	public override IEnumerator Execute()
	{
		// Set before Load runs, so the map scene is loaded in Single mode.
		MapBodyStarter.LoadMode = LoadSceneMode.Single;
		// UniRx starts the Load coroutine on subscription and calls this handler once it
		// completes. Execute does not wait for it: it yields one frame and ends.
		Observable.FromCoroutine(new Func<IEnumerator>(MapBodyStarter.Load), false).Subscribe(delegate(Unit _)
		{
			this.SetSallyPartyFlag(true);
			// A suspended run resumes from the quest master data alone, so party, helper and
			// assists are not rebuilt.
			if (this.param_.IsSuspend)
			{
				MapBodyStarter.Start(new QuestStartDataFromInterrupt(this.param_.MasterData), new Action<QuestResultData>(this.FreeMapEndCallback));
			}
			else
			{
				List<QuestCharacterData> list = new List<QuestCharacterData>();
				// A party's empty places are left out, as its assists are.
				foreach (MenuCharacterData menuCharacterData in this.param_.MemberList.Where(x => x != null))
				{
					list.Add(new QuestCharacterData(menuCharacterData.Data));
				}
				List<AssistCharacterData> assistList = (from assist in this.param_.AssistList
				select assist.Data).ToList<AssistCharacterData>();
				HelperData helper = this.param_.Helper.MakeHelperData();
				// The start object bundles the quest, the filtered members, the PartyNo from the
				// parameters, the helper and the assists.
				MapBodyStarter.Start(new QuestStartDataFromSally(this.param_.MasterData, list, this.param_.PartyNo, helper, assistList), new Action<QuestResultData>(this.FreeMapEndCallback));
			}
		});
		yield return null;
		yield break;
	}

	private void FreeMapEndCallback(QuestResultData resultData)
	{
		// Title is the fallback. A null result, missing GameData or an interrupted run all lead to
		// the title scene, and the party stays flagged.
		ResourceLoaders.MainScene scene = ResourceLoaders.MainScene.Title;
		if (resultData != null && resultData.GameData != null && !resultData.IsInterrupt)
		{
			// Only a finished run clears the flag and asks the menu to open on Home.
			this.SetSallyPartyFlag(false);
			MenuSceneDeliverParam.Create(MenuManager.Scene.Home, null);
			scene = ResourceLoaders.MainScene.Menu;
		}
		// Subscribe starts the scene load, and its result is not observed.
		ResourceLoader.LoadMainScene(scene, LoadSceneMode.Single).Subscribe<Unit>();
	}

	private MenuSallyParam.FreeMapSelect param_;
}

public class MenuSallyStartMultiFreeMap : MenuSallyStartBase
{
	public MenuSallyStartMultiFreeMap(MenuSallyParam.MultiQuestSelect multiSelect)
	{
		this.multi_ = multiSelect;
		// SelectData must hold a FreeMapSelect. Otherwise the as cast yields null and the first
		// read of param_ in Execute throws.
		this.param_ = (this.multi_.SelectData as MenuSallyParam.FreeMapSelect);
	}

	public override IEnumerator Execute()
	{
		MapBodyStarter.LoadMode = LoadSceneMode.Single;
		Observable.FromCoroutine(new Func<IEnumerator>(MapBodyStarter.Load), false).Subscribe(delegate(Unit _)
		{
			this.SetSallyPartyFlag(true);
			if (this.param_.IsSuspend)
			{
				this.MakeMultiChatLogs();
				// The resume data also carries the ResponseResume kept in the multi selection.
				MapBodyStarter.Start(new QuestStartDataFromMultiInterrupt(this.param_.MasterData, this.multi_.ResponseResume), new Action<QuestResultData>(this.FreeMapEndCallback));
			}
			else
			{
				List<QuestCharacterData> list = new List<QuestCharacterData>();
				// A party's empty places are left out, as its assists are.
				foreach (MenuCharacterData menuCharacterData in this.param_.MemberList.Where(x => x != null))
				{
					list.Add(new QuestCharacterData(menuCharacterData.Data));
				}
				List<AssistCharacterData> assistList = (from assist in this.param_.AssistList
				select assist.Data).ToList<AssistCharacterData>();
				HelperData helper = this.param_.Helper.MakeHelperData();
				// Chat logs are created on a fresh start here, as on the resume path.
				this.MakeMultiChatLogs();
				// Unlike the solo start, this one adds the room id and this player's member index
				// to the start data.
				MapBodyStarter.Start(new QuestStartDataFromMultiSally(this.param_.MasterData, list, this.param_.PartyNo, helper, this.multi_.UniqueRoomId, this.multi_.MemberIndex, assistList), new Action<QuestResultData>(this.FreeMapEndCallback));
			}
		});
		yield return null;
		yield break;
	}

	private void FreeMapEndCallback(QuestResultData resultData)
	{
		// The end work runs as a coroutine on a scene object, because this callback cannot yield.
		// The object is reused if one with this name already exists.
		string text = "QuestEndObject";
		GameObject gameObject = null;
		gameObject = GameObject.Find(text);
		if (gameObject == null)
		{
			gameObject = new GameObject(text);
		}
		// A new coroutine component is added on each call, even when the holder object was found
		// rather than created.
		MenuCoroutineComponent menuCoroutineComponent = gameObject.AddComponent<MenuCoroutineComponent>();
		menuCoroutineComponent.SetCoroutine(new MenuCoroutineFunc<GameObject, QuestResultData>(new MenuCoroutineFunc<GameObject, QuestResultData>.DelegateFunc(this.FreeMapEndCallbackCoroutine), gameObject, resultData));
	}

	private IEnumerator FreeMapEndCallbackCoroutine(GameObject obj, QuestResultData resultData)
	{
		// Both the chat log object and its singleton component are destroyed here.
		if (SingletonBehaviour<MultiChatLogs>.Instance != null)
		{
			MultiChatLogs.DestroyObject();
			UnityEngine.Object.Destroy(SingletonBehaviour<MultiChatLogs>.Instance);
		}
		// The room is left before the lobby. Each WaitWhile polls every frame until the component
		// reports any result other than None; the kind of result is not checked.
		MenuMunComponent mun = obj.AddComponent<MenuMunComponent>();
		mun.LeaveRoom();
		yield return new WaitWhile(() => mun.LatestResultId == MenuMunComponent.Result.None);
		mun.LeaveLobby();
		yield return new WaitWhile(() => mun.LatestResultId == MenuMunComponent.Result.None);
		ResourceLoaders.MainScene nextScene = ResourceLoaders.MainScene.Title;
		if (resultData != null && resultData.GameData != null && !resultData.IsInterrupt)
		{
			this.SetSallyPartyFlag(false);
			MenuSceneDeliverParam.Create(MenuManager.Scene.Home, null);
			nextScene = ResourceLoaders.MainScene.Menu;
		}
		// Unity defers Destroy to the end of the frame, so the scene load below is still
		// requested.
		UnityEngine.Object.Destroy(obj);
		ResourceLoader.LoadMainScene(nextScene, LoadSceneMode.Single).Subscribe<Unit>();
		yield break;
	}

	private MenuSallyParam.MultiQuestSelect multi_;

	private MenuSallyParam.FreeMapSelect param_;
}

public class MenuSallyStartMultiQuest : MenuSallyStartBase
{
	public MenuSallyStartMultiQuest(MenuSallyParam.MultiQuestSelect multiSelect)
	{
		this.multi_ = multiSelect;
		// SelectData must hold a QuestSelect in this class.
		this.param_ = (this.multi_.SelectData as MenuSallyParam.QuestSelect);
	}

	public override IEnumerator Execute()
	{
		MapBodyStarter.LoadMode = LoadSceneMode.Single;
		Observable.FromCoroutine(new Func<IEnumerator>(MapBodyStarter.Load), false).Subscribe(delegate(Unit _)
		{
			this.SetSallyPartyFlag(true);
			if (this.param_.IsSuspend)
			{
				// As with the multi free map, a resumed multi quest also gets chat logs.
				this.MakeMultiChatLogs();
				MapBodyStarter.Start(new QuestStartDataFromMultiInterrupt(this.param_.MasterData, this.multi_.ResponseResume), new Action<QuestResultData>(this.QuestEndCallback));
			}
			else
			{
				List<QuestCharacterData> list = new List<QuestCharacterData>();
				// A party's empty places are left out, as its assists are.
				foreach (MenuCharacterData menuCharacterData in this.param_.MemberList.Where(x => x != null))
				{
					list.Add(new QuestCharacterData(menuCharacterData.Data));
				}
				List<AssistCharacterData> assistList = (from assist in this.param_.AssistList
				select assist.Data).ToList<AssistCharacterData>();
				HelperData helper = this.param_.Helper.MakeHelperData();
				this.MakeMultiChatLogs();
				MapBodyStarter.Start(new QuestStartDataFromMultiSally(this.param_.MasterData, list, this.param_.PartyNo, helper, this.multi_.UniqueRoomId, this.multi_.MemberIndex, assistList), new Action<QuestResultData>(this.QuestEndCallback));
			}
		});
		yield return null;
		yield break;
	}

	private void QuestEndCallback(QuestResultData resultData)
	{
		string text = "QuestEndObject";
		GameObject gameObject = null;
		gameObject = GameObject.Find(text);
		if (gameObject == null)
		{
			gameObject = new GameObject(text);
		}
		MenuCoroutineComponent menuCoroutineComponent = gameObject.AddComponent<MenuCoroutineComponent>();
		menuCoroutineComponent.SetCoroutine(new MenuCoroutineFunc<GameObject, QuestResultData>(new MenuCoroutineFunc<GameObject, QuestResultData>.DelegateFunc(this.QuestEndCallbackCoroutine), gameObject, resultData));
	}

	private IEnumerator QuestEndCallbackCoroutine(GameObject obj, QuestResultData resultData)
	{
		UserData userData = Singleton<LoadUserData>.Instance.Data;
		bool isTitle = true;
		// Any finished, uninterrupted result leads to Menu, even without a clear. Only a clear
		// that was not force-quit also records the quest and prepares the result screen.
		if (resultData != null && resultData.GameData != null && !resultData.IsInterrupt)
		{
			this.SetSallyPartyFlag(false);
			MenuQuestResultData.ClearState clearState = MenuQuestResultData.ClearState.NotClear;
			if (!resultData.IsForceQuit && resultData.IsClear)
			{
				int id = resultData.GameData.QuestData.MasterData.id_;
				bool flag = Singleton<MenuLocalDataUtility>.Instance.IsClearedQuestId(id);
				Singleton<MenuLocalDataUtility>.Instance.SetClearQuestId(id);
				// Example: a quest never cleared before gives FirstTime, and clearing it again
				// gives Cleared. This works because IsClearedQuestId is read before
				// SetClearQuestId records the id.
				clearState = ((!flag) ? MenuQuestResultData.ClearState.FirstTime : MenuQuestResultData.ClearState.Cleared);
				// The character shown for the helper on the result screen is read from index 3 of
				// the game party list.
				QuestCharacterData characterData = resultData.GameData.PartyList[3];
				HelperData helper = resultData.GameData.Helper;
				MenuHelperData helperData = new MenuHelperData(helper.UniqueId, helper.NickName, helper.IsFollowing, helper.IsFollowed, new MenuCharacterData(characterData.CharaData, -1), helper.IsSpecific);
				Web.Reward resultReward = resultData.ResultReward;
				QuestGameData gameData = resultData.GameData;
				MenuQuestResultData data = new MenuQuestResultData(resultReward, gameData.QuestData, helperData, clearState, gameData.MoveMeter);
				// With QuestResult set, the menu is handed the result data; the other finishing
				// cases create no deliver parameter here.
				MenuSceneDeliverParam.Create(MenuManager.Scene.QuestResult, data);
			}
			isTitle = false;
		}
		// Chat log and room teardown runs on every path, the title path included.
		if (SingletonBehaviour<MultiChatLogs>.Instance != null)
		{
			MultiChatLogs.DestroyObject();
			UnityEngine.Object.Destroy(SingletonBehaviour<MultiChatLogs>.Instance);
		}
		MenuMunComponent mun = obj.AddComponent<MenuMunComponent>();
		mun.LeaveRoom();
		yield return new WaitWhile(() => mun.LatestResultId == MenuMunComponent.Result.None);
		mun.LeaveLobby();
		yield return new WaitWhile(() => mun.LatestResultId == MenuMunComponent.Result.None);
		UnityEngine.Object.Destroy(obj);
		if (isTitle)
		{
			ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title, LoadSceneMode.Single).Subscribe<Unit>();
		}
		else
		{
			ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Menu, LoadSceneMode.Single).Subscribe<Unit>();
		}
		yield return null;
		yield break;
	}

	private MenuSallyParam.MultiQuestSelect multi_;

	private MenuSallyParam.QuestSelect param_;
}

public class MenuSallyStartQuest : MenuSallyStartBase
{
	public MenuSallyStartQuest(MenuSallyParam.QuestSelect param)
	{
		this.param_ = param;
	}

	public override IEnumerator Execute()
	{
		MapBodyStarter.LoadMode = LoadSceneMode.Single;
		Observable.FromCoroutine(new Func<IEnumerator>(MapBodyStarter.Load), false).Subscribe(delegate(Unit _)
		{
			this.SetSallyPartyFlag(true);
			if (this.param_.IsSuspend)
			{
				MapBodyStarter.Start(new QuestStartDataFromInterrupt(this.param_.MasterData), new Action<QuestResultData>(this.QuestEndCallback));
			}
			else
			{
				List<QuestCharacterData> list = new List<QuestCharacterData>();
				// A party's empty places are left out, as its assists are.
				foreach (MenuCharacterData menuCharacterData in this.param_.MemberList.Where(x => x != null))
				{
					list.Add(new QuestCharacterData(menuCharacterData.Data));
				}
				List<AssistCharacterData> assistList = (from assist in this.param_.AssistList
				select assist.Data).ToList<AssistCharacterData>();
				HelperData helper = this.param_.Helper.MakeHelperData();
				MapBodyStarter.Start(new QuestStartDataFromSally(this.param_.MasterData, list, this.param_.PartyNo, helper, assistList), new Action<QuestResultData>(this.QuestEndCallback));
			}
		});
		yield return null;
		yield break;
	}

	private void QuestEndCallback(QuestResultData resultData)
	{
		string text = "QuestEndObject";
		GameObject gameObject = null;
		gameObject = GameObject.Find(text);
		if (gameObject == null)
		{
			gameObject = new GameObject(text);
		}
		MenuCoroutineComponent menuCoroutineComponent = gameObject.AddComponent<MenuCoroutineComponent>();
		menuCoroutineComponent.SetCoroutine(new MenuCoroutineFunc<GameObject, QuestResultData>(new MenuCoroutineFunc<GameObject, QuestResultData>.DelegateFunc(this.QuestEndCallbackCoroutine), gameObject, resultData));
	}

	private IEnumerator QuestEndCallbackCoroutine(GameObject obj, QuestResultData resultData)
	{
		UserData userData = Singleton<LoadUserData>.Instance.Data;
		bool isTitle = true;
		if (resultData != null && resultData.GameData != null && !resultData.IsInterrupt)
		{
			this.SetSallyPartyFlag(false);
			MenuQuestResultData.ClearState clearState = MenuQuestResultData.ClearState.NotClear;
			// Unlike the multi quest, this path records the clear and works out its state even for
			// a force quit. Only the result screen and the progress steps require that the run was
			// not force-quit.
			if (resultData.IsClear)
			{
				int id = resultData.GameData.QuestData.MasterData.id_;
				bool flag = Singleton<MenuLocalDataUtility>.Instance.IsClearedQuestId(id);
				Singleton<MenuLocalDataUtility>.Instance.SetClearQuestId(id);
				clearState = ((!flag) ? MenuQuestResultData.ClearState.FirstTime : MenuQuestResultData.ClearState.Cleared);
				if (!resultData.IsForceQuit)
				{
					QuestCharacterData characterData = resultData.GameData.PartyList[3];
					HelperData helper = resultData.GameData.Helper;
					MenuHelperData helperData = new MenuHelperData(helper.UniqueId, helper.NickName, helper.IsFollowing, helper.IsFollowed, new MenuCharacterData(characterData.CharaData, -1), helper.IsSpecific);
					Web.Reward resultReward = resultData.ResultReward;
					QuestGameData gameData = resultData.GameData;
					MenuQuestResultData data = new MenuQuestResultData(resultReward, gameData.QuestData, helperData, clearState, gameData.MoveMeter);
					MenuSceneDeliverParam.Create(MenuManager.Scene.QuestResult, data);
					// The progress thresholds come from a settings asset. If it fails to load, 3
					// and 10 are used as the quest ids.
					MenuSettingData menuSettingData = ResourceLoader.Load<MenuSettingData>("Menu/Scriptable/MenuSettingData", ResourceLoader.DataFolder.Root);
					int num = (!(menuSettingData != null)) ? 3 : menuSettingData.PrologueFinalQuestId;
					int num2 = (!(menuSettingData != null)) ? 10 : menuSettingData.Chapter1FirstQuestId;
					// At most one progress step advances per result. Example: at TutorialGacha,
					// clearing the prologue final quest (3 by fallback) moves to Prologue; a later
					// clear of the chapter one first quest (10) moves to Chapter_1_1.
					switch (LoadUserData.User.PlayerDoneCondition)
					{
					case MenuProperty.PlayerDone.None:
						// In None, any clear marks the tutorial quest done unless the restore
						// point is already Complete. The restore point is set to QuestEnd first.
						if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
						{
							Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.QuestEnd);
							LoadUserData.User.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialQuest, true);
						}
						break;
					case MenuProperty.PlayerDone.TutorialGacha:
						if (gameData.QuestData.MasterData.id_ == num)
						{
							LoadUserData.User.SetPlayerDoneCondition(MenuProperty.PlayerDone.Prologue, true);
						}
						break;
					case MenuProperty.PlayerDone.Prologue:
						if (gameData.QuestData.MasterData.id_ == num2)
						{
							LoadUserData.User.SetPlayerDoneCondition(MenuProperty.PlayerDone.Chapter_1_1, true);
						}
						break;
					}
				}
			}
			isTitle = false;
		}
		// There is no room or chat teardown on the solo path; the holder object is dropped and the
		// scene chosen by isTitle is loaded.
		UnityEngine.Object.Destroy(obj);
		if (isTitle)
		{
			ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title, LoadSceneMode.Single).Subscribe<Unit>();
		}
		else
		{
			ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Menu, LoadSceneMode.Single).Subscribe<Unit>();
		}
		yield return null;
		yield break;
	}

	private MenuSallyParam.QuestSelect param_;
}
