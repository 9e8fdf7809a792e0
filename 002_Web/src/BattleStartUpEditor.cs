/*
 * Runs the debug battle setup screen. Load keeps the canvas hidden while it loads user identity,
 * local save data and the saved BattleStartUpEditorData. It then fills the wave, party and assist
 * tabs from that data or from defaults, restores the two option toggles and the focused tab, and
 * shows the canvas. OnBattleStart clears battle caches, saves the layout and current settings, and
 * emits a quest or multi-quest BattleGameData to subscribers of OnBattleStartObservable.
 * startUpTopData_ links the two, so OnBattleStart needs Load to have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class BattleStartUpEditor : SingletonBehaviour<BattleStartUpEditor> {

	private readonly CachedComponentFinder<Button> cachedStartButton_ = new CachedComponentFinder<Button>("MainButton/BattleStartBtn");
	private readonly CachedComponentFinder<Toggle> cachedMultiMode_ = new CachedComponentFinder<Toggle>("MainButton/MultiMode");
	private readonly CachedComponentFinder<BattleStartUpWaveSetting> cachedWaveSetting_ = new CachedComponentFinder<BattleStartUpWaveSetting>("TabGroup/Contents/WaveSetting");
	private readonly CachedComponentFinder<BattleStartUpPartySetting> cachedPartySetting_ = new CachedComponentFinder<BattleStartUpPartySetting>("TabGroup/Contents/PartySetting");
	private readonly CachedComponentFinder<BattleStartupAssistSetting> cachedAssistSetting_ = new CachedComponentFinder<BattleStartupAssistSetting>("TabGroup/Contents/AssistSetting");
	private readonly CachedComponentFinder<Toggle> cachedDamageCalcLog_ = new CachedComponentFinder<Toggle>("MainButton/DamageCalcLogCheck/DamageCalcLogToggle");
	private readonly CachedComponentFinder<Toggle> cachedCacheCheck_ = new CachedComponentFinder<Toggle>("MainButton/CacheCheck/CacheCheckToggle");

	/// <summary>
	/// Set only in Load. The tab subscription writes focusTabIndex_ into it, and OnBattleStart
	/// copies the toggle states into it before saving.
	/// </summary>
	private BattleStartUpTopData startUpTopData_;

	/// <summary>バトルを開始するときに何かを処理するためのサブジェクトです</summary>
	private Subject<BattleGameData> onBattleStart_ = new Subject<BattleGameData>();

	/// <summary>ヘッダーコンポーネント</summary>
	private readonly CachedComponentFinder<DebugHeader> cachedTabHeader_ = new CachedComponentFinder<DebugHeader>(string.Empty);

	/// <summary>ヘッダーコンポーネント</summary>
	private DebugHeader TabHeader { get { return this.cachedTabHeader_.GetComponentInChildren(this.transform); } }

	/// <summary>スタートボタンオブジェクト</summary>
	public Button StartButton { get { return this.cachedStartButton_.GetComponent(this.transform); } }

	/// <summary>マルチモードオブジェクト</summary>
	public Toggle MultiMode { get { return this.cachedMultiMode_.GetComponent(this.transform); } }

	/// <summary>戦闘のWAVE情報について</summary>
	public BattleStartUpWaveSetting WaveSetting { get { return this.cachedWaveSetting_.GetComponent(this.transform); } }
	
	/// <summary>戦闘のパーティ情報について</summary>
	public BattleStartUpPartySetting PartySetting { get { return this.cachedPartySetting_.GetComponent(this.transform); } }

	/// <summary>戦闘のアシスト情報について</summary>
	public BattleStartupAssistSetting AssistSetting { get { return this.cachedAssistSetting_.GetComponent(this.transform); } }

	/// <summary>ダメージ計算ログオプションです</summary>
	public bool IsDamageCalcLog {
		set { this.cachedDamageCalcLog_.GetComponent(this.transform).isOn = value; }
		get { return this.cachedDamageCalcLog_.GetComponent(this.transform).isOn; }
	}
	
	/// <summary>キャッシュを考慮するかする、しないオプションです</summary>
	public bool IsCacheCheck {
		set { this.cachedCacheCheck_.GetComponent(this.transform).isOn = value; }
		get { return this.cachedCacheCheck_.GetComponent(this.transform).isOn; }
	}

	/// <summary>
	/// Read from the wave tab on each access, not stored here.
	/// </summary>
	public int EnemyGroupNo
	{
		get
		{
			return this.WaveSetting.EnemyGroupNo;
		}
	}
	
	public List<BattleCharacterData> PartyList
	{
		get
		{
			// PartySetting.PartyList holds BattleYaorozuData. Each access builds a new list typed
			// as the base BattleCharacterData.
			return this.PartySetting.PartyList.Cast<BattleCharacterData>().ToList();
		}
	}
	
	public List<AssistCharacterData> AssistList
	{
		get
		{
			return this.AssistSetting.AssistList;
		}
	}
	
	/// <summary>
	/// If set before Load reads the save, Load copies each entry's Status Hp and Sp into the saved
	/// party entry at the same index, so it needs at least as many entries as the saved party list.
	/// </summary>
	public List<BattleCharacterData> UpdatePartyList { get; set; }

	public int PlayerID { get; set; }

	/// <summary>コンティニュー不可でない最初のクエスト</summary>
	public static QuestMasterData DefaultQuest { get { return QuestMasterData.LoadAll().FirstOrDefault(x => !x.continueUnable_); } }

	public System.IObservable<BattleGameData> OnBattleStartObservable() { return this.onBattleStart_.AsObservable(); }

	private void Start()
	{
		this.StartCoroutine(this.Load());
	}

	private System.Collections.IEnumerator Load()
	{
		// The canvas stays disabled until the tabs are initialized and the toggles restored.
		this.gameObject.GetComponent<Canvas>().enabled = false;
		// Each yield finishes before the next starts: user identity, then local save data, then
		// the editor data below.
		yield return Singleton<UserIdentifier.Body>.Instance.Load(null);
		yield return Singleton<LocalSaveData.Body>.Instance.Load(null, null);
		using (var loadSync = SaveLoadUtility.LoadByLocal<BattleStartUpEditorData>(null, SaveLoadFormat.Json, null))
		{
			yield return loadSync;
			var data = loadSync.Result;
			if (data != null && UpdatePartyList != null)
			{
				for (var index = 0; index < data.partyList_.Count; ++index)
				{
					data.partyList_[index].currentHp_ = UpdatePartyList[index].Status.Hp;
					data.partyList_[index].currentSp_ = UpdatePartyList[index].Status.Sp;
				}
			}
			if (data != null)
			{
				this.WaveSetting.Init(data.enemyGroupNo_);
				this.PartySetting.Init(data.partyList_);
				this.AssistSetting.Init(data.assistCharaIdList_);
				this.startUpTopData_ = data.topData_;
			}
			else
			{
				// Without saved data the screen starts with enemy group 1, null party and assist
				// lists, and a fresh top data with its default toggle values.
				this.WaveSetting.Init(1);
				this.PartySetting.Init(null);
				this.AssistSetting.Init(null);
				this.startUpTopData_ = new BattleStartUpTopData();
			}
			// Runs in both branches, so the toggles always show the values in startUpTopData_.
			this.IsDamageCalcLog = this.startUpTopData_.isOnDamageCalcLog_;
			this.IsCacheCheck	 = this.startUpTopData_.isOnCacheCheck_;
		}
		this.gameObject.GetComponent<Canvas>().enabled = true;
		// タブフォーカスのイベント
		this.TabHeader.OnSelectedTabAsObservable().Subscribe(index =>
		{
			this.startUpTopData_.focusTabIndex_ = index;
		});
		this.TabHeader.SelectTab(this.startUpTopData_.focusTabIndex_);
	}

	/// <summary>バトルを開始するためのリクエストをだすメンバー</summary>
	public void OnBattleStart() {
		//バトルキャッシュ削除
		if(!this.IsCacheCheck) {
			// The Quest cache is kept only when the cache check is on. The MultiQuest cache is
			// deleted every time.
			BattleCacheData.Delete(BattleGameData.Type.Quest);
		}
		BattleCacheData.Delete(BattleGameData.Type.MultiQuest);
		
		// The enemy layout is saved only when enemyLayout_ is active.
		if(WaveSetting.enemyLayout_.IsActive()) {
			WaveSetting.SaveLayout();
		}
		this.BattleStartDebugLog();
		//トップ情報の保存
		this.startUpTopData_.isOnDamageCalcLog_ = this.IsDamageCalcLog;
		this.startUpTopData_.isOnCacheCheck_	= this.IsCacheCheck;
		BattleStartUpEditorData.Save(this.startUpTopData_,  this.EnemyGroupNo, PartySetting.PartyList, AssistSetting.AssistList);

		// Multi mode is chosen only when the network is both connected and in a room. A
		// BattleMultiOperatorHolder is then added to the DontDestroyObjects object before the data
		// is emitted.
		if (AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom)
		{
			SingletonBehaviour<DontDestroyObjects>.Instance.gameObject.AddComponent<BattleMultiOperatorHolder>();
			this.onBattleStart_.OnNext(CREATE_MULTI_BATTLE_TESTER_DATA(this.EnemyGroupNo, PlayerID));
		}
		else
		{
			this.onBattleStart_.OnNext(CREATE_BATTLE_TESTER_DATA(this.EnemyGroupNo));
		}
	}

	/// <summary>バトル開始時のデバッグ情報を組み立てる</summary>
	private void BattleStartDebugLog()
	{
		// Builds text listing each wave's non-null enemies with size, HP and strength, then each
		// non-null party character with HP and strength, for example "Wave0" followed by "\tEnemy1
		// : " and the enemy's name.
		StringBuilder sb = new StringBuilder();
		List<BattleWaveData> waveDataList = WaveSetting.WaveDataList;
		List<BattleYaorozuData> partyList = PartySetting.PartyList;
		for (int i = 0; i < waveDataList.Count; i++) {
			string t = string.Format("Wave{0}\n", i);
			sb.Append(t);
			List<BattleAragamiData> enemyDataList = waveDataList[i].EnemyDataList;
			for (int j = 0; j < enemyDataList.Count; j++) {
				BattleAragamiData battleAragamiData = enemyDataList[j];
				if (battleAragamiData != null) {
					t = string.Format("\tEnemy{0} : {1}\n", j, battleAragamiData.Name);
					sb.Append(t);
					t = string.Format("\t\tSize = {0}, Hp = {1}, Attack = {2}\n",
						battleAragamiData.AragamiData.Size, 
						battleAragamiData.CharaData.Hp,
						battleAragamiData.CharaData.Strength);
					sb.Append(t);
				}
			}
		}
		sb.Append("Chara\n");
		for (int j = 0; j < partyList.Count; j++) {
			BattleYaorozuData battleYaorozuData = partyList[j];
			if (battleYaorozuData != null) {
				string t = string.Format("\tChara{0} : {1}\n", j, battleYaorozuData.Name);
				sb.Append(t);
				t = string.Format("\t\tHp = {0}, Attack = {1}\n",
					battleYaorozuData.CharaData.Hp, 
					battleYaorozuData.CharaData.Strength);
				sb.Append(t);
			}
		}
	}

	/// <summary>
	/// Builds the same quest setup as CREATE_BATTLE_TESTER_DATA, plus a BattleTestStandbyRoomRefer
	/// built from playerId. OnBattleStart passes PlayerID here.
	/// </summary>
	public static BattleGameDataFromMultiQuest CREATE_MULTI_BATTLE_TESTER_DATA(int enemyGroupId, int playerId)
	{
		return new BattleGameDataFromMultiQuest(DefaultQuest, 1, 1, 1, enemyGroupId, true, new MapFieldWinOperator(), new BattleTestStandbyRoomRefer(playerId), null);
	}

	public static BattleGameDataFromQuest CREATE_BATTLE_TESTER_DATA(int enemyGroupId)
	{
		return new BattleGameDataFromQuest(DefaultQuest, 1, 1, 1, enemyGroupId, true, new MapFieldWinOperator(), null);
	}
}
