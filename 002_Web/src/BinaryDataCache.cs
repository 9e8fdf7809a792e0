/*
 * Defines serializable snapshot classes that let an in-progress battle, map action-point state and
 * per-device settings be written to local storage and restored later. BattleCacheData is the
 * central battle snapshot: it owns per-character caches built by BattleCharaCacheData, queued
 * commands in BattleActionCacheData, drops and records. Several of its calls end with Save, which
 * writes the whole object as JSON under a file name derived from the battle type unless
 * IgnoreSaveCache rejects the battle. LocalSaveData.Body holds player settings and is loaded and
 * saved through a coroutine. IdRange compresses sorted id sets into arithmetic runs, and the
 * action-point classes capture placed and unplaced points and variables for later restore.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Per-character battle snapshot; the private fields carry SerializeField so they are included when
/// the object is serialized, while the properties expose them to battle code.
/// </summary>
[System.Serializable]
public class BattleCharaCacheData
{
	[UnityEngine.SerializeField]
	private int id_;

	[UnityEngine.SerializeField]
	private BattleCharacterProperty.Condition condition_;

	[UnityEngine.SerializeField]
	private int actionNum_;

	[UnityEngine.SerializeField]
	private int tableNo_;

	[UnityEngine.SerializeField]
	private bool isEscape_;

	[UnityEngine.SerializeField]
	private YaorozuStatusCacheData status_ = new YaorozuStatusCacheData();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<BattleCharaCacheAbnormalState> abnormalStateList_ = new System.Collections.Generic.List<BattleCharaCacheAbnormalState> ();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<BattleCharaCacheAbnormalState> rebornAbnormalStateList_ = new System.Collections.Generic.List<BattleCharaCacheAbnormalState> ();

	public int Id
	{
		get { return this.id_; }
		 set { this.id_ = value; }
	}

	public YaorozuStatusCacheData Status
	{
		get { return this.status_; }
		 set { this.status_ = value; }
	}

	public BattleCharacterProperty.Condition Condition
	{
		get { return this.condition_; }
		 set { this.condition_ = value; }
	}

	public int ActionNum
	{
		get { return this.actionNum_; }
		 set { this.actionNum_ = value; }
	}

	public int TableNo
	{
		get { return this.tableNo_; }
		 set { this.tableNo_ = value; }
	}

	public bool IsEscape
	{
		get { return this.isEscape_; }
		 set { this.isEscape_ = value; }
	}

	public System.Collections.Generic.List<BattleCharaCacheAbnormalState> AbnormalStateList
	{
		get { return this.abnormalStateList_; }
		 set { this.abnormalStateList_ = value; }
	}

	public System.Collections.Generic.List<BattleCharaCacheAbnormalState> RebornAbnormalStateList
	{
		get { return this.rebornAbnormalStateList_; }
		 set { this.rebornAbnormalStateList_ = value; }
	}

	/// <summary>
	/// Overwrites the cached fields from a live character, and a null argument leaves the cache
	/// untouched. Status is replaced with a fresh YaorozuStatusCacheData rather than mutated, so a
	/// Status object handed out earlier keeps its old values. ActionNum and TableNo come from
	/// TurnNo and TableNo only when the character is a BattleAragamiData; for any other type both
	/// are reset to 0.
	/// </summary>
	public void Update(BattleCharacterData avatar)
	{
		if (avatar == null)
		{
			return;
		}

		this.Id = avatar.MasterData.id_;
		this.Status = new YaorozuStatusCacheData
		{
			Hp = avatar.Hp,
			Sp = avatar.Sp,
			SpecialMana = avatar.SpecialMana
		};
		this.Condition = avatar.Status.Condition;
		this.IsEscape = avatar.IsEscape;
		var ara = avatar as BattleAragamiData;
		this.ActionNum = (ara != null) ? ara.TurnNo : 0;
		this.TableNo = (ara != null) ? ara.TableNo : 0;
		// The list is cleared and refilled in place, so the field keeps the same list instance,
		// and each live state is wrapped in its own BattleCharaCacheAbnormalState.
		this.AbnormalStateList.Clear();
		var states = avatar.AbnormalControl.States;
		foreach (AbnormalState abnormalState in IEnumerableEx.SelfOrEmpty(states))
		{
			var ab = new BattleCharaCacheAbnormalState(abnormalState);
			this.AbnormalStateList.Add(ab);
		}
		// Unlike AbnormalStateList, this list is replaced by a new one, so a reference taken to
		// the old list stops seeing updates.
		this.RebornAbnormalStateList = IEnumerableEx.SelfOrEmpty(avatar.RebornAbnormals).ToList();
	}

	/// <summary>
	/// Order matters: the data-level copy runs first and its Condition is then overridden with the
	/// avatar's own Condition. Unlike the other overload there is no null check, so a null avatar
	/// throws at avatar.Data.
	/// </summary>
	public void Update<T>(BattleAvatar<T> avatar) where T : IBattleAvatarModel<T>
	{
		this.Update(avatar.Data);
		this.Condition = avatar.Condition;
	}

	/// <summary>
	/// Builds an empty cache and fills it through Update. With null data the result keeps its
	/// defaults: Id 0, a blank status and empty lists.
	/// </summary>
	public static BattleCharaCacheData Create(BattleCharacterData data)
	{
		var charaCache = new BattleCharaCacheData();
		charaCache.Update(data);
		return charaCache;
	}
}

/// <summary>
/// One queued battle command. ActionCharaId holds the actor's alignment order exactly as SetAction
/// receives it.
/// </summary>
[System.Serializable]
public class BattleActionCacheData
{
	[UnityEngine.SerializeField]
	private int actionCharaId_;

	[UnityEngine.SerializeField]
	private string commandId_;

	[UnityEngine.SerializeField]
	private CommandProperty.CommandType commandType_;

	[UnityEngine.SerializeField]
	private int allytargetId_;

	[UnityEngine.SerializeField]
	private int enemytargetId_;


	public int ActionCharaId
	{
		get { return this.actionCharaId_; }
		 set { this.actionCharaId_ = value; }
	}

	public string CommandId
	{
		get { return this.commandId_; }
		 set { this.commandId_ = value; }
	}

	public CommandProperty.CommandType CommandType
	{
		get { return this.commandType_; }
		 set { this.commandType_ = value; }
	}

	public int AllyTargetId
	{
		get { return this.allytargetId_; }
		 set { this.allytargetId_ = value; }
	}

	public int EnemyTargetId
	{
		get { return this.enemytargetId_; }
		 set { this.enemytargetId_ = value; }
	}
}

/// <summary>
/// Enemy drop record with no setters; values come only from the constructor or from
/// deserialization.
/// </summary>
[System.Serializable]
public class BattleEnemyDropCacheData
{
	[UnityEngine.SerializeField]
	private string aragamiId_;

	[UnityEngine.SerializeField]
	private int waveNo_;

	[UnityEngine.SerializeField]
	private int order_;

	[UnityEngine.SerializeField]
	private int dropNum_;

	[UnityEngine.SerializeField]
	private bool isLiked_;

	public BattleEnemyDropCacheData(int waveNo, string aragamiId, int order, int dropNum, bool isLiked)
	{
		this.waveNo_ = waveNo;
		this.aragamiId_ = aragamiId;
		this.order_ = order;
		this.dropNum_ = dropNum;
		this.isLiked_ = isLiked;
	}

	public string AragamiId => this.aragamiId_;
	public int WaveNo => this.waveNo_;
	public int Order => this.order_;
	public int ItemDropNum => this.dropNum_;
	public bool IsLiked => this.isLiked_;

	/// <summary>
	/// An individual is identified by wave, enemy id and order together, and all three must match.
	/// The id comparison uses C# string equality, which is ordinal.
	/// </summary>
	public bool IsSameIndividual(int waveNo, string aragamiId, int order)
	{
		return this.waveNo_ == waveNo && this.aragamiId_ == aragamiId && this.order_ == order;
	}
}

[System.Serializable]
public class BattleCacheData
{
	/// <summary>
	/// Set to true by Initialize, and changed afterwards only through the IsFirstCache setter.
	/// </summary>
	[UnityEngine.SerializeField]
	private bool isFirstCache_;

	[UnityEngine.SerializeField]
	private BattleInfo.GameState battleGameState_ = BattleInfo.GameState.Progress;

	[UnityEngine.SerializeField]
	private int waveNo_;

	[UnityEngine.SerializeField]
	private int turnNo_;

	[UnityEngine.SerializeField]
	private int randomSeed_;

	/// <summary>
	/// A value of -1 means no pre-emptive seed has been drawn. GetPreEmptiveRandomSeed fills it
	/// lazily and ReportPreEmptivePhaseFinished resets it to -1.
	/// </summary>
	[UnityEngine.SerializeField]
	private int preEmptiveRandomSeed_ = -1;

	/// <summary>
	/// Stays -1 until ReportPreEmptivePhaseFinished first records the current wave.
	/// </summary>
	[UnityEngine.SerializeField]
	private int lastPreEmptivePhaseExecutedWaveNo_ = -1;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<BattleCharaCacheData> allies_ = new System.Collections.Generic.List<BattleCharaCacheData>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<BattleCharaCacheData> enemies_ = new System.Collections.Generic.List<BattleCharaCacheData>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<BattleAssistCharaCacheData> assist_ = new System.Collections.Generic.List<BattleAssistCharaCacheData>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<BattleActionCacheData> actions_ = new System.Collections.Generic.List<BattleActionCacheData> ();

	[UnityEngine.SerializeField]
	private BattleDropItemHolder drop_ = new BattleDropItemHolder();

	[UnityEngine.SerializeField]
	private BattleRecordData record_ = new BattleRecordData();

	public BattleInfo.GameState BattleGameState
	{
		get { return this.battleGameState_; }
		 set { this.battleGameState_ = value; }
	}

	public bool IsFirstCache
	{
		get { return this.isFirstCache_; }
		 set { this.isFirstCache_ = value; }
	}

	public int WaveNo
	{
		get { return this.waveNo_; }
	}

	public int TurnNo
	{
		get { return this.turnNo_; }
	}

	public int RandomSeed
	{
		get { return this.randomSeed_; }
	}

	/// <summary>
	/// Draws and saves a seed only while the stored one is negative. Repeated calls before
	/// ReportPreEmptivePhaseFinished therefore return the same value, and because the draw is saved
	/// at once, a reload from the saved file returns it as well.
	/// </summary>
	public int GetPreEmptiveRandomSeed(XorShift random)
	{
		if (this.preEmptiveRandomSeed_ < 0)
		{
			this.preEmptiveRandomSeed_ = random.NextInt(Int32.MaxValue);
			this.Save();
		}
		return this.preEmptiveRandomSeed_;
	}

	public int LastPreEmptivePhaseExecutedWaveNo
	{
		get { return this.lastPreEmptivePhaseExecutedWaveNo_; }
		private set { this.lastPreEmptivePhaseExecutedWaveNo_ = value; }
	}

	public System.Collections.Generic.List<BattleCharaCacheData> Allies
	{
		get { return this.allies_; }
	}

	public System.Collections.Generic.List<BattleCharaCacheData> Enemies
	{
		get { return this.enemies_; }
	}

	public System.Collections.Generic.List<BattleAssistCharaCacheData> AssistCharas
	{
		get { return this.assist_; }
		set { this.assist_ = value; }
	}

	public System.Collections.Generic.List<BattleActionCacheData> Actions
	{
		get { return this.actions_; }
	}

	public BattleDropItemHolder Drop
	{
		get { return this.drop_; }
	}

	public BattleRecordData Record
	{
		get { return this.record_; }
	}

	/// <summary>
	/// Both this and GameData are set only by SetNoLocalSavedData. Save reads GameData.BattleType,
	/// so that call must come before anything that saves.
	/// </summary>
	public string SavePassword { get; private set; }

	public BattleGameData GameData { get; private set; }

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<QuestItemCacheData> resultReward_;

	public System.Collections.Generic.List<QuestItemCacheData> ResultReward
	{
		get { return this.resultReward_; }
		set { this.resultReward_ = value; }
	}

	/// <summary>
	/// Replaces the ally list with fresh caches built in the same order as allies, sizes the record
	/// for allies.Count, resets the turn to 0 and flags this as the first cache. It does not save,
	/// and it leaves enemies, actions and the wave number unchanged.
	/// </summary>
	public void Initialize(System.Collections.Generic.List<BattleCharacterData> allies)
	{
		this.allies_ = allies.Select(BattleCharaCacheData.Create).ToList();
		this.record_.Initialize(allies.Count);
		this.turnNo_ = 0;
		this.IsFirstCache = true;
	}

	public void SetNoLocalSavedData(BattleGameData game, string password)
	{
		GameData = game;
		SavePassword = password;
	}

	/// <summary>
	/// Starting a wave resets the turn counter to 0 and persists the change immediately.
	/// </summary>
	public void SetWave(int waveNo)
	{
		this.waveNo_ = waveNo;
		this.turnNo_ = 0;
		this.Save();
	}

	public void SetAllyCacheData<T>(System.Collections.Generic.List<BattleAvatar<T>> allies) where T : IBattleAvatarModel<T>
	{
		this.SetCharaCacheData(allies, Allies);
	}

	public void SetEnemyCacheData<T>(System.Collections.Generic.List<BattleAvatar<T>> enemies) where T : IBattleAvatarModel<T>
	{
		this.SetCharaCacheData(enemies, Enemies);
	}

	/// <summary>
	/// Resizes charaCaches in place to match avatars, then updates entry i from avatar i, so cache
	/// order mirrors avatar order. Example: 3 caches and 5 avatars gain 2 new entries, while 5
	/// caches and 3 avatars pass 2 to RemoveBackSafe. After the add loop the count is at least
	/// avatarCount, so the amount passed is never negative. Nothing is saved here.
	/// </summary>
	private void SetCharaCacheData<T>(System.Collections.Generic.List<BattleAvatar<T>> avatars, System.Collections.Generic.List<BattleCharaCacheData> charaCaches)
		where T : IBattleAvatarModel<T>
	{
		var avatarCount = avatars.Count;
		for (var i = charaCaches.Count; i < avatarCount; i++)
		{
			charaCaches.Add(new BattleCharaCacheData());
		}
		ListEx.RemoveBackSafe(charaCaches, charaCaches.Count - avatarCount);

		for (var i = 0; i < avatarCount; i++)
		{
			charaCaches[i].Update(avatars[i]);
		}
	}

	/// <summary>
	/// Begins a new ally command phase. It discards the queued actions, mixes a fresh seed, records
	/// the turn, marks the pre-emptive phase done for the current wave and then saves.
	/// </summary>
	public void SetAllyActionPhase(int turnNo)
	{
		this.actions_.Clear();

		var random = SingletonBehaviour<Battle>.Instance.Random.Range(0, Int32.MaxValue);
		// XOR with Environment.TickCount makes the seed vary with the time as well as with the
		// battle's generator, and only its absolute value is stored.
		this.randomSeed_ = UnityEngine.Mathf.Abs(Environment.TickCount ^ random);

		this.turnNo_ = turnNo;

		// Runs before Save so that the saved file already carries the finished wave number and the
		// cleared pre-emptive seed.
		this.ReportPreEmptivePhaseFinished();

		this.Save();
	}

	/// <summary>
	/// Appends one command and saves at once, so each chosen command is persisted as soon as it is
	/// entered. Actions accumulate until SetAllyActionPhase clears them.
	/// </summary>
	public void SetAction(
		int actionCharaAlignmentOrder,
		string commandId,
		CommandProperty.CommandType commandType,
		int allyTargetId,
		int enemyTargetId)
	{
		var ac = new BattleActionCacheData()
		{
			ActionCharaId = actionCharaAlignmentOrder,
			CommandId = commandId,
			CommandType = commandType,
			AllyTargetId = allyTargetId,
			EnemyTargetId = enemyTargetId,
		};
		this.actions_.Add(ac);
		this.Save();
	}

	/// <summary>
	/// Does not save by itself; the change is persisted by the next Save call, such as the one in
	/// SetAllyActionPhase.
	/// </summary>
	public void ReportPreEmptivePhaseFinished()
	{
		LastPreEmptivePhaseExecutedWaveNo = waveNo_;
		this.preEmptiveRandomSeed_ = -1;
	}

	/// <summary>
	/// Virtual so subclasses can replace persistence. It skips the write for battles that
	/// IgnoreSaveCache rejects; otherwise it serializes this whole object as JSON under the
	/// per-battle-type name, using the password given to SetNoLocalSavedData.
	/// </summary>
	public virtual void Save()
	{
		if (IgnoreSaveCache(GameData))
		{
			return;
		}

		var fileName = GetCacheDataFileName(GameData.BattleType);
		SaveLoadUtility.SaveByLocal<BattleCacheData>(this, fileName, SaveLoadFormat.Json, this.SavePassword);
	}

	/// <summary>
	/// Uses the same file name as Save, so deleting for a battle type removes exactly the file that
	/// Save writes for it.
	/// </summary>
	public static void Delete(BattleGameData.Type battleType)
	{
		SaveLoadUtility.DeleteByLocal<BattleCacheData>(GetCacheDataFileName(battleType), SaveLoadFormat.Json);
	}

	public static string GetCacheDataFileName(BattleGameData.Type battleType)
	{
		// Appends the enum's name to the type name, giving each battle type its own cache file.
		return typeof(BattleCacheData).ToString() + battleType;
	}

	public static bool IgnoreSaveCache(BattleGameData game)
	{
		// マルチは短すぎて中途復帰考慮する必要ないのでキャッシュを残さない

		// チュートリアル
		return game.BattleType == BattleGameData.Type.MultiQuest || game.IsTutorial;
	}
}


/// <summary>
/// Singleton wrapper whose nested Body holds per-device settings and progress; Body.Instance
/// forwards to Singleton&lt;Body&gt;.Instance.
/// </summary>
public class LocalSaveData : Singleton<LocalSaveData.Body>
{
	[System.Serializable]
	public class Body
	{
		public static Body Instance { get { return Singleton<Body>.Instance; } }

		public System.Collections.Generic.List<int> clearQuestIds_ = new System.Collections.Generic.List<int>();
		public System.Collections.Generic.List<int> favoriteEquipmentUIds_ = new System.Collections.Generic.List<int>();
		public System.Collections.Generic.List<int> favoriteYaorozuIds_ = new System.Collections.Generic.List<int>();

		public bool noticeEnable_;
		/// <summary>
		/// Volumes default to 0.5 for a new or cleared Body.
		/// </summary>
		public float BGMVolume_ = 0.5f;
		public float SEVolume_ = 0.5f;
		public float VoiceVolume_ = 0.5f;

		public int currentPartyIndex_;

		/// <summary>
		/// Sort choices are stored as indices produced by SortType2Index, not as the enum values
		/// themselves.
		/// </summary>
		public int partySortType_ = MenuProperty.SortType2Index(MenuProperty.SortType.New);
		public int yaorozuTableSortType_ = MenuProperty.SortType2Index(MenuProperty.SortType.New);
		public int equipmentTableSortType_ = MenuProperty.SortType2Index(MenuProperty.SortType.New);
		public int modificationSortType_ = MenuProperty.SortType2Index(MenuProperty.SortType.New);
		public int helperSelectSortType_ = MenuProperty.SortType2Index(MenuProperty.SortType.Element);

		public System.Collections.Generic.List<int> opendMessageIds_ = new System.Collections.Generic.List<int>();
		public string LatestTimeAtHelperData_ = String.Empty;
		public Web.ResponseHelperSelect.HelperInfo[] helperInfo_ = new Web.ResponseHelperSelect.HelperInfo[0];

		public MapPointNoticeFlag mapPointNoticeType_ = MapPointNoticeFlag.All;

		public int weight_ = 60;



		public float moveMeterForQuestGiveup_;
		public float todayMoveMeter_;
		public bool isShowLogsTodaysCalory_;

		public int latestDifficultyOnFreeMap_ = 1;

		public MenuQuestSelect.Difficulty questDifficulty_;

		public System.Collections.Generic.List<MapActionTreasureBoxData> treasureBoxDataList_ = new System.Collections.Generic.List<MapActionTreasureBoxData>();
		public System.Collections.Generic.List<MapActionGatheringData> gatheringDataList_ = new System.Collections.Generic.List<MapActionGatheringData>();

		public System.Collections.Generic.List<MenuTutorialImage.Type> viewedTutorial_ = new System.Collections.Generic.List<MenuTutorialImage.Type>();

		public MenuProperty.TutorialRestorePoint menuTutorialRestorePoint_;

		/// <summary>
		/// Defaults to -1 and is exposed through TutorialTelemetryStage, whose setter does not
		/// save.
		/// </summary>
		[UnityEngine.SerializeField]
		private int tutorialTelem_ = -1;

		public string tutorialPlayerName_ = String.Empty;

		public System.Collections.Generic.List<AndroidRecipt> androidRecipts_ = new System.Collections.Generic.List<AndroidRecipt>();
		public System.Collections.Generic.List<iOSRecipt> iOSRecipts_ = new System.Collections.Generic.List<iOSRecipt>( );

		[UnityEngine.SerializeField]
		private QuestLargeType lastQuestLargeType_;

		public bool isLinkedBralavex_;

		/// <summary>
		/// Coroutine that stores the password, writes a default file first if none exists, and then
		/// loads. On success the loaded Body is shallow-copied onto this instance so that existing
		/// references to the singleton see the values, and the password is set again so later saves
		/// use the one passed here. On failure the current in-memory values are saved over the
		/// file.
		/// </summary>
		public System.Collections.IEnumerator Load(SaveLoadResult result = null, string password = null)
		{
			this.SavePassword = password;
			if (!SaveLoadUtility.Exist<LocalSaveData.Body>(SaveLoadFormat.Json))
			{
				// The save is yielded before the load below starts, so the load has a file to
				// read.
				yield return this.Save();
			}

			//local
			using (var loadSync = SaveLoadUtility.LoadByLocal<LocalSaveData.Body>(null, SaveLoadFormat.Json, password))
			{
				yield return loadSync;
				if (loadSync.IsSucceed)
				{
					Copy.Shallow(loadSync.Result, this);
					this.SavePassword = password;
				}
				else
				{
					yield return this.Save();
				}

				if (result != null)
				{
					// Reports the load's outcome only; the fallback save's outcome is not
					// reflected.
					result.IsSucceed = loadSync.IsSucceed;
				}
			}
		}

		/// <summary>
		/// Passes null as the file name and the current SavePassword; the caller decides whether to
		/// yield the returned request.
		/// </summary>
		public SaveRequest<LocalSaveData.Body> Save()
		{
			return SaveLoadUtility.SaveByLocal<LocalSaveData.Body>(this, null, SaveLoadFormat.Json, this.SavePassword);
		}

		/// <summary>
		/// Resets the fields to constructor defaults by shallow-copying a fresh Body over this
		/// instance, keeping the same object and not saving.
		/// </summary>
		public void Clear()
		{
			Copy.Shallow(new LocalSaveData.Body(), this);
		}

		public string SavePassword { get; set; }

		public int TutorialTelemetryStage
		{
			get { return this.tutorialTelem_; }
			set { this.tutorialTelem_ = value; }
		}

		public QuestLargeType LastQuestLargeType
		{
			get { return this.lastQuestLargeType_; }
			// Unlike the other properties, assigning this one saves immediately.
			set { this.lastQuestLargeType_ = value; Save(); }
		}
	}
}

/// <summary>
/// Compact record of one placed map action point: its location and unique id.
/// </summary>
[System.Serializable]
public class MapActionPointCacheData
{
	[UnityEngine.SerializeField]
	private LocationCacheData l_;

	[UnityEngine.SerializeField]
	private int i_;

	public LocationCacheData Location
	{
		get { return this.l_; }
		 set { this.l_ = value; }
	}

	public int UniqId
	{
		get { return this.i_; }
		 set { this.i_ = value; }
	}

	public static MapActionPointCacheData Create(MapApData ap)
	{
		return new MapActionPointCacheData()
		{
			Location = LocationCacheData.Create(ap.LatLon),
			UniqId = ap.UniqId,
		};
	}
}

/// <summary>
/// Arithmetic run of ids with Length terms: StartId, StartId+Stride, and so on. Example: start 10,
/// length 3 and stride 5 cover 10, 15 and 20.
/// </summary>
[System.Serializable]
public class IdRange
{
	[UnityEngine.SerializeField]
	private int s_;

	[UnityEngine.SerializeField]
	private int n_;

	[UnityEngine.SerializeField]
	private int o_ = 1;

	public IdRange(int startId = 0, int length = 1, int stride = 1)
	{
		this.StartId = startId;
		this.Length = length;
		this.Stride = stride;
	}

	public int StartId
	{
		get { return this.s_; }
		 set { this.s_ = value; }
	}

	public int LastId
	{
		// With Length 0, LastId is StartId minus Stride, which lies before StartId when Stride is
		// positive, so Contains returns false and ToIdList yields nothing.
		get { return this.StartId + this.Stride * (Length - 1); }
	}

	public int Length
	{
		get { return this.n_; }
		 set { this.n_ = value; }
	}

	public int Stride
	{
		get { return this.o_; }
		 set { this.o_ = value; }
	}

	public bool Contains(int id)
	{
		// Using the 10/3/5 example, 15 passes the bounds and (15-10)%5 is 0, so it is contained;
		// 12 is inside the bounds but fails the modulo test.
		return this.StartId <= id && id <= this.LastId && (id - this.StartId) % Stride == 0;
	}

	/// <summary>
	/// Sorts the ids ascending and groups them greedily into runs; empty input gives an empty list.
	/// Example: 1,3,5,6 yields start 1, stride 2, length 3, followed by 6 alone with stride 1,
	/// because 5+2 is not 6.
	/// </summary>
	public static System.Collections.Generic.List<IdRange> Create(System.Collections.Generic.IEnumerable<int> idList)
	{
		var list = new System.Collections.Generic.List<IdRange>();
		IdRange current = null;

		foreach (var id in idList.OrderBy(x => x))
		{
			// The stride is set before the continuity check, so a second id always joins a
			// length-1 run: LastId + Stride then equals that id exactly.
			if (current != null && current.Length == 1)
			{
				current.Stride = id - current.StartId;
			}

			if (current == null || current.LastId + current.Stride != id)
			{
				// A new run starts with Length 0 so that the increment below counts its first id,
				// and its Stride keeps the default 1 until a second id arrives.
				current = new IdRange()
				{
					StartId = id,
					Length = 0,
				};
				list.Add(current);
			}

			current.Length++;
		}
		return list;
	}

	/// <summary>
	/// Expands the run back into ascending ids. Applying this to each range that Create returns
	/// reproduces the sorted input of distinct ids.
	/// </summary>
	public System.Collections.Generic.IEnumerable<int> ToIdList()
	{
		for (var i = this.StartId; i <= this.LastId; i += this.Stride)
		{
			yield return i;
		}
	}
}

/// <summary>
/// Splits the action points of one master entry into placed points, which keep their locations, and
/// unplaced points, which keep ids only.
/// </summary>
[System.Serializable]
public class ActionPointInfoCacheData
{
		[UnityEngine.SerializeField]
	private int id_;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<MapActionPointCacheData> placedAp_ = new System.Collections.Generic.List<MapActionPointCacheData>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<int> unplaced_ = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Private, so code outside the class builds instances through Create.
	/// </summary>
	private ActionPointInfoCacheData(int id = -1)
	{
		this.id_ = id;
	}

	public int ActionPointId
	{
		get { return this.id_; }
		set { this.id_ = value; }
	}

	public System.Collections.Generic.List<MapActionPointCacheData> PlacedAp
	{
		get { return this.placedAp_; }
		 set { this.placedAp_ = value; }
	}

	public System.Collections.Generic.List<int> UnPlacedApIds
	{
		get { return this.unplaced_; }
		 set { this.unplaced_ = value; }
	}

	/// <summary>
	/// The -1 passed to the constructor is overwritten with apMasterId by the initializer. Each
	/// point goes into exactly one list according to IsPlaced, and apList order is kept within each
	/// list.
	/// </summary>
	public static ActionPointInfoCacheData Create(int apMasterId, System.Collections.Generic.IEnumerable<MapApData> apList)
	{
		var data = new ActionPointInfoCacheData(-1)
		{
			id_ = apMasterId
		};
		foreach (MapApData ap in apList)
		{
			if (ap.IsPlaced)
			{
				data.PlacedAp.Add(MapActionPointCacheData.Create(ap));
			}
			else
			{
				data.UnPlacedApIds.Add(ap.UniqId);
			}
		}
		return data;
	}
}

[System.Serializable]
public class MapActionVariableTableCacheData
{
    [System.Serializable]
	public class MasterData2UniqIdCache
	{
		[UnityEngine.SerializeField]
		private int m_;

		[UnityEngine.SerializeField]
		private System.Collections.Generic.List<MapActionVariableCacheData> i_ = new System.Collections.Generic.List<MapActionVariableCacheData>();

		/// <summary>
		/// ToList makes a new list, so later adds or removes on the caller's list do not change
		/// this cache; the elements themselves are shared.
		/// </summary>
		public MasterData2UniqIdCache(int masterId, System.Collections.Generic.List<MapActionVariableCacheData> variableList)
		{
			this.m_ = masterId;
			this.i_ = variableList.ToList();
		}

		public int MasterDataId
		{
			get { return this.m_; }
		}

		public System.Collections.Generic.List<MapActionVariableCacheData> VariableList
		{
			get { return this.i_; }
		}
	}

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<MasterData2UniqIdCache> master2Id_;

	public System.Collections.Generic.List<MasterData2UniqIdCache> MasterId2UniqId
	{
		get { return this.master2Id_; }
		private set { this.master2Id_ = value; }
	}

	public MapActionVariableTableCacheData(System.Collections.Generic.List<MasterData2UniqIdCache> master2Id)
	{
		MasterId2UniqId = master2Id;
	}

	/// <summary>
	/// Linear scan over every group and variable that returns on the first match. The list is not
	/// null-checked.
	/// </summary>
	public bool ContainsVariable(int variableUniqId)
	{
		foreach (var m2u in this.MasterId2UniqId)
		{
			foreach (var m in m2u.VariableList)
			{
				if (m.UniqId == variableUniqId)
				{
					return true;
				}
			}
		}
		return false;
	}
}

[System.Serializable]
public class MapActionPointTableCacheData
{
	[UnityEngine.SerializeField]
	private int nextUniqId_;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<IdRange> hideUniqIdList_;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<ActionPointInfoCacheData> actionPointInfos_ = new System.Collections.Generic.List<ActionPointInfoCacheData>();

	/// <summary>
	/// Each entry from Merge2Dictionary pairs a master_ key with its point data and becomes one
	/// ActionPointInfoCacheData, identified by the key's id_; construction then chains to the main
	/// constructor.
	/// </summary>
	public MapActionPointTableCacheData(MapActionPointDataTable table, System.Collections.Generic.List<IdRange> hideUniqIdList) : this(
		nextUniqId: table.NextUniqId,
		actionPointInfos: IEnumerableEx.Merge2Dictionary(table.Datas, x => x.master_, x => x)
			.Select(item => ActionPointInfoCacheData.Create(item.Key.id_, item.Value)).ToList(),
		hideUniqIdList: hideUniqIdList)
	{
	}

	public MapActionPointTableCacheData(int nextUniqId, System.Collections.Generic.List<ActionPointInfoCacheData> actionPointInfos, System.Collections.Generic.List<IdRange> hideUniqIdList)
	{
		NextUniqId = nextUniqId;
		ActionPointInfos = actionPointInfos;
		HideUniqIdList = hideUniqIdList;
	}

	public int NextUniqId
	{
		get { return this.nextUniqId_; }
		 private set { this.nextUniqId_ = value; }
	}

	public System.Collections.Generic.List<IdRange> HideUniqIdList
	{
		get { return this.hideUniqIdList_; }
		 private set { this.hideUniqIdList_ = value; }
	}

	public System.Collections.Generic.List<ActionPointInfoCacheData> ActionPointInfos
	{
		get { return this.actionPointInfos_; }
		private set { this.actionPointInfos_ = value; }
	}

	/// <summary>
	/// For each master entry it checks placed points by UniqId and then the unplaced ids, stopping
	/// at the first hit. HideUniqIdList is not consulted.
	/// </summary>
	public bool ContainsAp(int apUniqId)
	{
		foreach (var apinfo in this.ActionPointInfos)
		{
			foreach (var placedAp in apinfo.PlacedAp)
			{
				if (placedAp.UniqId == apUniqId)
				{
					return true;
				}
			}

			if (apinfo.UnPlacedApIds.Contains(apUniqId))
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// Combines the action-point and variable table snapshots with the free-map points taken from a
/// quest start response.
/// </summary>
[System.Serializable]
public class ActionPointCacheData
{
	[UnityEngine.SerializeField]
	private MapActionVariableTableCacheData variableTable_;

	[UnityEngine.SerializeField]
	private MapActionPointTableCacheData apTable_;

	[UnityEngine.SerializeField]
	private Web.ResponseQuestStart.FreeMapActionPoint[] freeApIds_ = new Web.ResponseQuestStart.FreeMapActionPoint[0];

	private ActionPointCacheData()
	{
	}

	public MapActionVariableTableCacheData VariableTable
	{
		get { return this.variableTable_; }
		 set { this.variableTable_ = value; }
	}

	public MapActionPointTableCacheData ActionPointTable
	{
		get { return this.apTable_; }
		 set { this.apTable_ = value; }
	}

    public Web.ResponseQuestStart.FreeMapActionPoint[] FreeMapApMasterIds
	{
		get { return this.freeApIds_; }
		private set { this.freeApIds_ = value; }
	}

	/// <summary>
	/// Does nothing until ActionPointManager is initialized, then replaces both tables with fresh
	/// caches from the manager. FreeMapApMasterIds is left unchanged.
	/// </summary>
	public void Update()
	{
		if (!ActionPointManager.Initialized)
		{
			return;
		}

		ActionPointManager manager = SingletonBehaviour<ActionPointManager>.Instance;
		ActionPointTable = manager.CreateApDataCache();
		VariableTable = manager.CreateVariableCache();
	}

    public void SetFreeMasterIds(Web.ResponseQuestStart.FreeMapActionPoint[] freeApIds)
	{
        // A null argument becomes an empty array, so this setter never leaves the property null.
        FreeMapApMasterIds = freeApIds ?? new Web.ResponseQuestStart.FreeMapActionPoint[0];
	}

	/// <summary>
	/// Returns null instead of a cache while the manager is not ready. CreateBlankCache gives a
	/// non-null object whose tables are still null.
	/// </summary>
	public static ActionPointCacheData CreateOrDefault()
	{
		if (!ActionPointManager.Initialized)
		{
			return null;
		}

		var data = new ActionPointCacheData();
		data.Update();
		return data;
	}

	public static ActionPointCacheData CreateBlankCache()
	{
		return new ActionPointCacheData();
	}

	/// <summary>
	/// Rebuilds from tables loaded earlier without touching the manager, and FreeMapApMasterIds
	/// keeps its empty default.
	/// </summary>
	public static ActionPointCacheData Restore(MapActionPointTableCacheData actionPointTable, MapActionVariableTableCacheData variableTable)
	{
		var data = new ActionPointCacheData()
		{
			ActionPointTable = actionPointTable,
			VariableTable = variableTable,
		};
		return data;
	}
}

/// <summary>
/// Snapshot of a map action's displayed state and the values returned so far. ReturnValues has no
/// initializer, so it is null until it is assigned.
/// </summary>
[System.Serializable]
public class ActionLuaCacheData
{
	[UnityEngine.SerializeField]
	private int charaId_;

	[UnityEngine.SerializeField]
	private string bgName_;

	[UnityEngine.SerializeField]
	private string pictureName_;

	[UnityEngine.SerializeField]
	private int weather_;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<string> returnValues_;

	[UnityEngine.SerializeField]
	private int restorePoint_ = -1;

	public int RestorePoint
	{
		get { return this.restorePoint_; }
		set { this.restorePoint_ = value; }
	}

	public int CharaId
	{
		get { return this.charaId_; }
		 set { this.charaId_ = value; }
	}

	public string BgName
	{
		get { return this.bgName_; }
		 set { this.bgName_ = value; }
	}

	public string PictureName
	{
		get { return this.pictureName_; }
		 set { this.pictureName_ = value; }
	}

	public int Weather
	{
		get { return this.weather_; }
		 set { this.weather_ = value; }
	}

	public System.Collections.Generic.List<string> ReturnValues
	{
		get { return this.returnValues_; }
		 set { this.returnValues_ = value; }
	}
}

[System.Serializable]
public class ApMapActionCacheData
{
	[UnityEngine.SerializeField]
	private int playingActionPointId_;

	[UnityEngine.SerializeField]
	private int actionKeyCode_;

	[UnityEngine.SerializeField]
	private ActionLuaCacheData lua_ = new ActionLuaCacheData();

	/// <summary>
	/// A null lua is replaced with a new ActionLuaCacheData, so Lua is never null after
	/// construction; apUniqId defaults to -1.
	/// </summary>
	public ApMapActionCacheData(ActionLuaCacheData lua = null, int apUniqId = -1)
	{
		this.lua_ = lua ?? new ActionLuaCacheData();
		this.playingActionPointId_ = apUniqId;
	}

	public ActionLuaCacheData Lua
	{
		get { return this.lua_; }
	}

	public int PlayingActionPointId
	{
		get { return this.playingActionPointId_; }
		 set { this.playingActionPointId_ = value; }
	}

	public int ActionKeyCode
	{
		get { return this.actionKeyCode_; }
		 set { this.actionKeyCode_ = value; }
	}

	/// <summary>
	/// Validity is decided entirely by UniqueMasterData.IsValidId applied to the playing point id.
	/// </summary>
	public bool IsValid
	{
		get { return UniqueMasterData.IsValidId(this.PlayingActionPointId); }
	}
}

[System.Serializable]
public class MissionMapActionCacheData
{
	[UnityEngine.SerializeField]
	private int missionId_;

	[UnityEngine.SerializeField]
	private ActionLuaCacheData lua_ = new ActionLuaCacheData();

	/// <summary>
	/// Same pattern as ApMapActionCacheData, except that the id defaults to 0 and has no setter.
	/// </summary>
	public MissionMapActionCacheData(ActionLuaCacheData lua = null, int missionId = 0)
	{
		this.missionId_ = missionId;
		this.lua_ = lua ?? new ActionLuaCacheData();
	}

	public ActionLuaCacheData Lua
	{
		get { return this.lua_; }
	}

	public int MissionId
	{
		get { return this.missionId_; }
	}

	public bool IsValid
	{
		get { return UniqueMasterData.IsValidId(this.MissionId); }
	}

	/// <summary>
	/// Loads the master data for MissionId and passes it, together with the cached Lua state, to
	/// MissionMapAction.RestoreLoad.
	/// </summary>
	public MissionMapAction CreateAction()
	{
		return MissionMapAction.RestoreLoad(MissionMasterData.Load(this.MissionId), this.Lua);
	}
}
