/*
 * Runs a debug start-up screen for the map. It restores saved editor settings, binds the quest id,
 * start coordinates and cache toggle to that save data, and lists each quest as a clickable
 * record. Play turns the settings into a quest start object and publishes it through
 * OnQuestStartObservable. Start must wait for Load before wiring any subscription, and Play does
 * nothing until Load has finished. Party and assist selections live in separate singleton panels:
 * each is seeded from the save data once, and its selection is copied back when the panel is
 * hidden or when Play runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using starling;
using System;
using Object = UnityEngine.Object;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class MapStartUpEditor : SingletonBehaviour<MapStartUpEditor>
{
	/// <summary>
	/// Backing store for SaveData, whose getter creates an empty instance on first read, so
	/// SaveData never yields null.
	/// </summary>
	private MapStartUpEditorData saveData_;

	private CachedObject<EditorQuestInfo> questInfoPrefab_ = new CachedObject<EditorQuestInfo>("Debug/Map/EditorStartUp/EditorQuestInfo", ResourceLoader.DataFolder.Root);
	private CachedComponentFinder<VerticalLayoutGroup> cachedQuestListGroup_ = new CachedComponentFinder<VerticalLayoutGroup>("QuestSetting/QuestId/ScrollView");
	private CachedComponentFinder<InputField> cachedQuestIdField_ = new CachedComponentFinder<InputField>("QuestSetting/QuestIdField/InputField");
	private CachedComponentFinder<InputField> cachedLatitudeField_ = new CachedComponentFinder<InputField>("QuestSetting/LatLong/InputField/LatField");
	private CachedComponentFinder<InputField> cachedLongitudeField_ = new CachedComponentFinder<InputField>("QuestSetting/LatLong/InputField/LongField");
	private CachedComponentFinder<Toggle> cachedUseCache_ = new CachedComponentFinder<Toggle>("UseCache");
	private CachedComponentFinder<Toggle> cachedMultiMode_ = new CachedComponentFinder<Toggle>("MultiMode");
	private CachedComponentFinder<Button> cachedStartButton_ = new CachedComponentFinder<Button>("StartBtn");
	private Subject<QuestStartData> onQuestStart_ = new Subject<QuestStartData>();

	private CachedComponentFinder<Text> cachedMessage_ = new CachedComponentFinder<Text>("MessageBox");

	private CachedComponentFinder<DebugHeader> cachedTabHeader_ = new CachedComponentFinder<DebugHeader>(string.Empty);

	/// <summary>
	/// The quest list and text fields are looked up under the tab header's Contents, while the
	/// toggles, start button and message box are looked up under this object's own transform.
	/// </summary>
	private VerticalLayoutGroup QuestListGroup => cachedQuestListGroup_.GetComponentInChildren(TabHeader.Contents.transform);

	private InputField QuestIdField => cachedQuestIdField_.GetComponent(TabHeader.Contents.transform);

	private InputField LatitudeField => cachedLatitudeField_.GetComponent(TabHeader.Contents.transform);

	private InputField LongitudeField => cachedLongitudeField_.GetComponent(TabHeader.Contents.transform);

	public Toggle UseCache => cachedUseCache_.GetComponent(transform);

	public Toggle MultiMode => cachedMultiMode_.GetComponent(transform);

	public Button StartButton => cachedStartButton_.GetComponent(transform);

	public IObservable<QuestStartData> OnQuestStartObservable()
	{
		return onQuestStart_.AsObservable();
	}

	private Text Message => cachedMessage_.GetComponent(transform);

	private DebugHeader TabHeader => cachedTabHeader_.GetComponentInChildren(transform);

	private MapStartUpEditorData SaveData
	{
		get
		{
			if (saveData_ == null)
			{
				saveData_ = new MapStartUpEditorData();
			}
			return saveData_;
		}
		set
		{
			saveData_ = value;
		}
	}

	private bool IsLoaded
	{
		get;
		set;
	}

	private int QuestIdText
	{
		set
		{
			QuestIdField.text = value.ToString();
		}
	}

	private double LatitudeText
	{
		set
		{
			LatitudeField.text = value.ToString();
		}
	}

	private double LongitudeText
	{
		set
		{
			LongitudeField.text = value.ToString();
		}
	}

	private bool UseCacheIsOn
	{
		set
		{
			UseCache.isOn = value;
		}
	}

	public bool IsMultiMode => MultiMode.isOn;

	public int PlayerID
	{
		get;
		set;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		gameObject.GetOrAddComponent<Geometry>();
	}

	private IEnumerator Start()
	{
		yield return StartCoroutine(Load());
		// Subscribing only after Load means the values Load writes into the fields are already in
		// SaveData. Empty text is filtered out, so clearing a field keeps the previous saved
		// value.
		QuestIdField.OnValueChangedAsObservable().Where((string id) => !string.IsNullOrEmpty(id)).Subscribe(delegate(string id)
		{
			SaveData.questId_ = int.Parse(id);
		});
		LatitudeField.OnValueChangedAsObservable().Where((string lat) => !string.IsNullOrEmpty(lat)).Subscribe(delegate(string lat)
		{
			SaveData.startLatLong_.latitude_ = double.Parse(lat);
		});
		LongitudeField.OnValueChangedAsObservable().Where((string lon) => !string.IsNullOrEmpty(lon)).Subscribe(delegate(string lon)
		{
			SaveData.startLatLong_.longitude_ = double.Parse(lon);
		});
		UseCache.OnValueChangedAsObservable().Subscribe(delegate(bool isOn)
		{
			SaveData.isUseCache_ = isOn;
		});
		SetupQuestList();
		// Emits every frame once the party panel singleton exists; the first emission seeds the
		// panel with the saved party list.
		IObservable<Unit> party = this.UpdateAsObservable().Where((Unit _) => SingletonBehaviour<BattleStartUpPartySetting>.IsValid && SaveData != null);
		party.FirstOrDefault().Subscribe(delegate
		{
			SingletonBehaviour<BattleStartUpPartySetting>.Instance.Init(SaveData.partyList_);
		});
		// Later frames track the panel's active flag and save on each change to hidden, such as
		// closing the panel. DistinctUntilChanged also passes its first value, so a panel that is
		// already hidden at that point triggers one Save.
		party.Skip(1).Select((Unit _) => SingletonBehaviour<BattleStartUpPartySetting>.Instance.gameObject.activeSelf).DistinctUntilChanged().Where((bool active) => !active)
			.Subscribe(delegate
			{
				Save();
			});
		// The assist panel uses the same seed-once and save-on-hide pattern with the saved assist
		// id list.
		IObservable<Unit> assist = this.UpdateAsObservable().Where((Unit _) => SingletonBehaviour<BattleStartupAssistSetting>.IsValid && SaveData != null);
		assist.FirstOrDefault().Subscribe(delegate
		{
			SingletonBehaviour<BattleStartupAssistSetting>.Instance.Init(SaveData.assistIdList_);
		});
		assist.Skip(1).Select((Unit _) => SingletonBehaviour<BattleStartupAssistSetting>.Instance.gameObject.activeSelf).DistinctUntilChanged().Where((bool active) => !active)
			.Subscribe(delegate
			{
				Save();
			});
	}

	public void Play()
	{
		// Returns silently until loading completes, and unless the saved party has exactly four
		// entries.
		if (!IsLoaded)
		{
			return;
		}
		if (SaveData.partyList_.CountOrDefault() != 4)
		{
			return;
		}
		Save();
		QuestMasterData data = QuestMasterData.Load(SaveData.questId_);
		List<QuestCharacterData> characters = BattleStartUpPartySetting.GetPartyList(SaveData.partyList_).Select((BattleYaorozuData p) => new QuestCharacterData(p.YaorozuData)).ToList();
		// Turning the cache off deletes only the single-player map cache, so the offline branch
		// below starts a new sally; the multiplayer cache file is left in place.
		if (!SaveData.isUseCache_)
		{
			SaveLoadUtility.DeleteByLocal<MapLocalCacheData>();
		}
		if (!AlneTec.NormerelNetwork.isConnect)
		{
			// Offline, an existing cache file means resuming; if DEBUG_NEW leaves the start data
			// null, nothing is published.
			if (File.Exists(SaveLoadUtility.GetFilePath<MapLocalCacheData>(SaveLoadFormat.Json)))
			{
				QuestStartDataFromInterrupt startData = null;
				QuestStartDataFromInterrupt.DEBUG_NEW(data, characters, ref startData);
				if (startData != null)
				{
					onQuestStart_.OnNext(startData);
				}
			}
			else
			{
				HelperData helperData = new HelperData(0uL, "test", 1, isFollowing: false, isSpecific: false);
				onQuestStart_.OnNext(new QuestStartDataFromSally(data, characters, -1, helperData));
			}
		}
		else
		{
			DontDestroyObjects.CreateMultiChatLogsOrSkip();
			// Online, being in a room or having no multiplayer cache file starts a new multiplayer
			// sally carrying PlayerID; otherwise a saved multiplayer session is resumed.
			if (AlneTec.NormerelNetwork.inRoom || !File.Exists(SaveLoadUtility.GetFilePath<MapMultiLocalCacheData>(SaveLoadFormat.Json)))
			{
				HelperData helperData2 = new HelperData(0uL, "test", 1, isFollowing: false, isSpecific: false);
				onQuestStart_.OnNext(new QuestStartDataFromMultiSally(data, characters, -1, helperData2, "test", PlayerID));
			}
			else
			{
				QuestStartDataFromMultiInterrupt startData2 = null;
				QuestStartDataFromMultiInterrupt.DEBUG_NEW(data, characters, ref startData2);
				if (startData2 != null)
				{
					onQuestStart_.OnNext(startData2);
				}
			}
		}
	}

	private void SetupQuestList()
	{
		foreach (QuestMasterData quest in QuestMasterData.LoadAll())
		{
			EditorQuestInfo record = Object.Instantiate(questInfoPrefab_.I, QuestListGroup.transform, worldPositionStays: false);
			record.Setup(quest);
			// Clicking a record sets the quest id field's text, and the Start subscription then
			// writes that id into SaveData.questId_.
			record.Btn.onClick.AddListener(delegate
			{
				QuestIdText = record.masterData_.id_;
			});
		}
	}

	private IEnumerator Load()
	{
		// IsLoaded stays false until user identity, local save data and user data have loaded in
		// that order, and the editor settings have been read and shown in the UI.
		IsLoaded = false;
		yield return Singleton<UserIdentifier.Body>.Instance.Load(null);
		yield return Singleton<LocalSaveData.Body>.Instance.Load();
		yield return Singleton<LoadUserData>.Instance.Load();
		using (LoadRequest<MapStartUpEditorData> sync = SaveLoadUtility.LoadByLocal<MapStartUpEditorData>())
		{
			yield return sync;
			// If the loaded result is null, the SaveData getter falls back to a fresh empty
			// instance on the next read.
			SaveData = sync.Result;
			QuestIdText = SaveData.questId_;
			LongitudeText = SaveData.startLatLong_.longitude_;
			LatitudeText = SaveData.startLatLong_.latitude_;
			UseCacheIsOn = SaveData.isUseCache_;
		}
		IsLoaded = true;
	}

	private void Save()
	{
		if (SaveData == null)
		{
			return;
		}
		// Party and assist selections are copied only from panels that currently exist; otherwise
		// the lists already in SaveData are kept.
		if (SingletonBehaviour<BattleStartUpPartySetting>.IsValid)
		{
			SaveData.SetParty(SingletonBehaviour<BattleStartUpPartySetting>.Instance.PartyList);
		}
		if (SingletonBehaviour<BattleStartupAssistSetting>.IsValid)
		{
			SaveData.SetAssist(SingletonBehaviour<BattleStartupAssistSetting>.Instance.AssistList);
		}
		SaveLoadUtility.SaveByLocal(SaveData);
	}

	private void Update()
	{
		string message;
		// Polled every frame: IsStartable decides whether the start button is enabled and supplies
		// the text shown in the message box.
		bool isStartable = SaveData.IsStartable(out message);
		StartButton.interactable = isStartable;
		Message.text = message;
	}

	private void SetLatLongText(Location location)
	{
		// Coordinates pass through float before reaching the double setters, so the fields show
		// them at float precision; writing the text also updates SaveData through the Start
		// subscriptions.
		LatitudeText = (float)location.latitude_;
		LongitudeText = (float)location.longitude_;
	}

	public void SetOtsuka()
	{
		SetLatLongText(Geometry.OtsukaLocation);
	}

	public void SetMyLocation()
	{
		// Only a running location service updates the fields; any other status leaves them
		// unchanged.
		if (Geometry.LastRawLocation(out Location rawLocation) == LocationServiceStatus.Running)
		{
			SetLatLongText(rawLocation);
		}
	}

	public void SetShinjuku()
	{
		SetLatLongText(Geometry.Shinjuku);
	}

	public void SetShinagawa()
	{
		SetLatLongText(Geometry.Shinagawa);
	}
}
