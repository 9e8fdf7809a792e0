/*
 * Runs one battle scene as a singleton. StartGame stores the finish callback, stops any running
 * battle through StopGame, then runs PlayBattle as a coroutine. PlayBattle loads the cached battle
 * state and builds a BattleRuler with one phase controller per battle phase, plus an event handler
 * wired to this class's private callbacks. It then creates the ally and assist avatars, sets up
 * the HUD and field, plays the opening banners and fade, and finally yields to the ruler's Execute
 * loop. When the ruler reports the end, OnBattleEnd fetches rewards, shows results, fades out and
 * calls the stored callback. The static accessors give other code the ruler, managers and game
 * data, or null when no instance is valid.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Fade = FadeManager.FadeType;

/// <summary>
/// バトルシーンはスタティック参照で取得できるのでアクセスしたいならここから参照がいいかも
/// </summary>
public class Battle : SingletonBehaviour<Battle>
{
	#region 宣言定数

	/// <summary>
	/// Inspector flag, read only through BattleCalcLogFlag.
	/// </summary>
	[SerializeField] private Boolean battleCalcLogFlag_;

	#endregion

	#region 静的メソッド
	/// <summary>バトルシーンが有効か</summary>
	public static Boolean Available {
		get {
			// Ruler is null from StopGame until CreateBattleRuler runs, so this is false while a
			// battle is being prepared or after it has been stopped, even with a live instance.
			return SingletonBehaviour<Battle>.IsValid && SingletonBehaviour<Battle>.Instance.Ruler != null && SingletonBehaviour<Battle>.Instance.HudManager != null && SingletonBehaviour<Battle>.Instance.EffectManager != null;
		}
	}

	public static BattleGameData GetGameData()
	{
		// Each static getter checks IsValid first and returns null instead of touching Instance
		// when no Battle exists.
		return SingletonBehaviour<Battle>.IsValid ? SingletonBehaviour<Battle>.Instance.GameData : null;
	}

	public static BattleRuler<BattleAvatarModel> GetRuler()
	{
		return SingletonBehaviour<Battle>.IsValid ? SingletonBehaviour<Battle>.Instance.Ruler : null;
	}

	public static BattleEffectManager GetEffectManager()
	{
		return SingletonBehaviour<Battle>.IsValid ? SingletonBehaviour<Battle>.Instance.EffectManager : null;
	}

	public static BattleModelManager GetModelManager()
	{
		return SingletonBehaviour<Battle>.IsValid ? SingletonBehaviour<Battle>.Instance.ModelManager : null;
	}

	public static BattleParameter GetParameter()
	{
		// GetRuler can return null with no instance, before CreateBattleRuler has run, or after
		// StopGame has cleared Ruler.
		return GetRuler().N(s => s.Parameter);
	}

	public static BattleComboTableData GetComboTable()
	{
		return GetParameter().N(p => p.ComboTable);
	}

	public static Camera GetFieldCamera()
	{
		return SingletonBehaviour<Battle>.IsValid ? SingletonBehaviour<Battle>.Instance.FieldCamera : null;
	}

	public static BattleMultiController GetMultiController()
	{
		return SingletonBehaviour<Battle>.IsValid ? SingletonBehaviour<Battle>.Instance.MultiController : null;
	}

	public static bool IsMultiBattleConnecting {
		// True only for a MultiQuest battle while the network reports both a connection and
		// membership in a room.
		get { return IsMultiBattle && AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom; }
	}

	public static bool IsMultiBattle {
		get { return SingletonBehaviour<Battle>.IsValid && SingletonBehaviour<Battle>.Instance.GameData != null && SingletonBehaviour<Battle>.Instance.GameData.BattleType == BattleGameData.Type.MultiQuest; }
	}
	#endregion

	#region プロパティ
	/// <summary>バトルにログ表示したいならtrue、エラー防止みたいなログはノ〜ウェイ</summary>
	public Boolean BattleCalcLogFlag {
		get { return this.battleCalcLogFlag_; }
	}

	/// <summary>BattleAreaオブジェクト</summary>
	public BattleArea Field {
		get {
			// Each manager property resolves its component under this transform through one of the
			// CachedComponentFinder fields at the end of the class.
			return this.field_.GetComponentInChildren(base.transform);
		}
	}

	/// <summary>BattleModelManagerオブジェクト</summary>
	public BattleModelManager ModelManager {
		get {
			return this.modelManager_.GetComponentInChildren(base.transform);
		}
	}

	/// <summary>BattleHudManagerオブジェクト</summary>
	public BattleHud HudManager {
		get {
			return this.hud_.GetComponentInChildren(base.transform);
		}
	}

	/// <summary>BattleEffectManagerオブジェクト</summary>
	public BattleEffectManager EffectManager {
		get {
			return this.effectManager_.GetComponentInChildren(base.transform);
		}
	}

	/// <summary>BattleUIEffectManagerオブジェクト</summary>
	public BattleUIEffectManager UIEffectManager {
		get {
			return this.uiEffectManager_.GetComponentInChildren(base.transform);
		}
	}

	/// <summary>BattleDialogManagerオブジェクト</summary>
	public BattleDialogManager DialogManager {
		get {
			return this.dialogManager_.GetComponentInChildren(base.transform);
		}
	}

	/// <summary>バトルルール</summary>
	public BattleRuler<BattleAvatarModel> Ruler { get; protected set; }

	/// <summary>コントローラ</summary>
	public BattleModelControllerHolder ModelController { get; protected set; }

	/// <summary>マルチ</summary>
	public BattleMultiController MultiController {
		// Found through the finder built with the name "MultiController". OnBattleEnd tests it
		// with Unity's bool conversion, so a missing controller skips the sync wait.
		get { return this.cachedMultiController_.GetComponent(base.transform); }
	}

	/// <summary>フィールドカメラ</summary>
	public Camera FieldCamera {
		// FieldCamera and MenuCamera go through Field and HudManager, so both of those children
		// must exist before either camera is read.
		get { return this.Field.FieldCamera; }
	}

	/// <summary>メニューカメラ</summary>
	public Camera MenuCamera {
		get { return this.HudManager.MenuCamera; }
	}

	/// <summary>戦闘のために必要なゲームのステータス</summary>
	public BattleGameData GameData { get; private set; }

	public XorShift Random {
		get { return this.random_; }
	}

	/// <summary>
	/// Set in PlayBattle from BattleBodyStarter when an AudioManager exists, and played again at
	/// the start of OnBattleEnd.
	/// </summary>
	private string PrevBgmName{ get; set; }

	#endregion

	#region アクセサ

	/// <summary>
	/// The field, HUD, effect, UI effect and dialog objects are switched together; ModelManager's
	/// object is not touched here. StopGame hides them, and PlayBattle shows them again after the
	/// ruler exists.
	/// </summary>
	private void SetActive(bool enable)
	{
		// BattleHudも親からENABLEをいじれなくするぞ
		this.Field.gameObject.SetActive(enable);
		this.HudManager.gameObject.SetActive(enable);
		this.EffectManager.gameObject.SetActive(enable);
		this.UIEffectManager.gameObject.SetActive(enable);
		this.DialogManager.gameObject.SetActive(enable);
	}

	#endregion

	public Battle()
	{ }

	protected override void OnAwake()
	{
		// Created once per instance; StopGame does not replace it.
		this.ModelController = new BattleModelControllerHolder();
	}

	protected virtual void Start()
	{
		// The multiplayer chat log is closed whenever this scene starts with one present.
		if( SingletonBehaviour<MultiChatLogs>.IsValid ) {
			MultiChatLogs.Close();
		}
	}

	private List<BattleAssistAvatar<BattleAvatarModel>> SetupAssistChara(IEnumerable<BattleAssistCharacterData> datas)
	{
		var assistList = new List<BattleAssistAvatar<BattleAvatarModel>>();
		// One assist avatar is built per data entry, each taking a fresh assist model from
		// ModelManager; the input is passed through SelfOrEmpty before enumeration.
		foreach(var data in datas.SelfOrEmpty()) {
			var assistModel = this.ModelManager.GetAssistAvatarModel();
			var avatar = new BattleAssistAvatar<BattleAvatarModel>(data, assistModel);
			assistList.Add(avatar);
		}
		return assistList;
	}

	private List<BattleAvatar<BattleAvatarModel>> SetupAllyTeam(BattleRuler<BattleAvatarModel> master, IEnumerable<BattleCharacterData> datas)
	{
		// Models are paired with data by index, so models[i] must belong to the i-th entry of
		// datas.
		var models = this.ModelManager.GetAllyAvatarModels(datas);
		var avatars = new List<BattleAvatar<BattleAvatarModel>>();
		// The index drives the ordering fields. With three party members, AlignmentOrder and
		// VoiceLayer become 0, 1 and 2, and TagNumber is 0 for all of them.
		foreach(var avatar in datas.Select((v, i) => new { v, i })) {
			var data = avatar.v;
			// The caller's data objects are changed in place, and any earlier team, order or voice
			// layer values are overwritten.
			data.Team = BattleInfo.Team.Ally;
			data.AlignmentOrder = avatar.i;
			data.VoiceLayer =  avatar.i;
			data.TagNumber = 0;
			var model = models[avatar.i];
			var yaorozu = new BattleYaorozuAvatar<BattleAvatarModel>(master, data, model);
			avatars.Add(yaorozu);
		}
		return avatars;
	}

	private List<BattleAvatar<BattleAvatarModel>> CreateEnemy(BattleRuler<BattleAvatarModel> ruler, BattleWaveData wavedata)
	{
		// Passed to the event handler as the enemy factory; it builds the avatars for the given
		// wave's enemy list.
		var models = this.ModelManager.GetEnemyAvatarModels(wavedata.EnemyDataList, this.FieldCamera);
		var avatars = new List<BattleAvatar<BattleAvatarModel>>();
		foreach(var i in Enumerable.Range(0, wavedata.EnemyDataList.Count)) {
			var info = wavedata.EnemyDataList[i];
			info.Team = BattleInfo.Team.Enemy;
			// Enemy AlignmentOrder starts at 1 while VoiceLayer starts at 0. For two enemies the
			// orders are 1 and 2 and the voice layers are 0 and 1.
			info.AlignmentOrder = i + 1;
			info.VoiceLayer = i;
			var model = models[i];
			var aragami = new BattleAragamiAvatar<BattleAvatarModel>(ruler, info, model);
			avatars.Add(aragami);
		}
		// The enemy HUD is built only after every enemy avatar of the wave exists.
		this.HudManager.SetupEnemyHud(avatars, this.Field.FieldCamera);
		return avatars;
	}

	#region コールバック (バトルイベントハンドラで使用)
	private void OnBattleFinished(BattleFinishedData finishedData)
	{
		// The end sequence runs as a coroutine on this behaviour, so a StopGame during it cancels
		// it through StopAllCoroutines.
		StartCoroutine(this.OnBattleEnd(finishedData));
	}

	private IEnumerator OnBattleEnd(BattleFinishedData finishedData)
	{
		BattleResult result = null;

		AudioManager.PlayBgm(this.PrevBgmName, 0.5f);

		// The reward call hands its value back through the lambda. If that lambda never runs,
		// result stays null for the rest of the sequence.
		yield return this.GameData.GetBattleReward(finishedData, Ruler.DropItemHolder, r => result = r);

		// マルチのみマルチコンにて、同期処理(prefab上で corourtin 実行)
		if( this.MultiController && IsMultiBattleConnecting && result != null && result.GameResult == BattleInfo.GameState.Win ) {
			// AP sync is awaited only for a won, connected multi battle that has a controller.
			yield return this.MultiController.WaitForSynSolveAp();
		}

		// 失敗時でもラフな報酬奇跡を残すように
		this.Ruler.SetBattleFinishedCache(result);

		// The result dialog appears only for a won quest battle whose result is present and not an
		// error.
		if(!result.IsNullOrError() && result.GameResult == BattleInfo.GameState.Win && GameData.IsQuestBattle) {
			yield return this.StartCoroutine(this.DialogManager.WaitForShowResultDialog(result));
		}

		// Fade choice follows finishedData rather than result. By default it is FADE_OUT over 1
		// second. On a win, quest battles use MAP_BATTLE_END_FADE_OUT and other battles use
		// MENU_BATTLE_FADE_OUT, both over 0.5 seconds.
		var fadeType = Fade.FADE_OUT;
		var fadeSecond = 1.0f;
		if(finishedData.GameResult == BattleInfo.GameState.Win) {
			fadeType = GameData.IsQuestBattle ? Fade.MAP_BATTLE_END_FADE_OUT : Fade.MENU_BATTLE_FADE_OUT;
			fadeSecond = 0.5f;
		}
		yield return FadeManager.StartFade(fadeType, fadeSecond);

		yield return this.HudManager.OnFinished();

		// The animation depends only on IsQuestBattle: ClearWave for quest battles and GameOver
		// for any other battle, whether won or lost.
		var yatanokagamiType = GameData.IsQuestBattle ? Yatanokagami.AnimationType.ClearWave : Yatanokagami.AnimationType.GameOver;
		yield return Yatanokagami.SetAnimation(yatanokagamiType);

		// The battle cache is deleted when there is no result or the result has no web error; a
		// web error leaves the cache in place.
		if( result == null || !result.HasWebError ) {
			// 戦闘シーンキャッシュを削除
			BattleCacheData.Delete(this.GameData.BattleType);
		}

		// コールバック
		if( this.onBattleFinished_ != null ) {
			// The stored callback receives the result, which may be null.
			this.onBattleFinished_(result);
		}
	}

	private IEnumerator OnNextWave(BattleWaveInfo waveInfo)
	{
		this.HudManager.UpdateWaveText(waveInfo);

		// Banners show only when the battle has more than one wave and this is not the first
		// (waveNo_ is 1-based, see PlayBattle). With waveNum_ 3, wave 2 gets a banner; wave 1, or
		// any single-wave battle, gets none.
		if( 1 < waveInfo.waveNum_ && 1 < waveInfo.waveNo_ ) {
			if( waveInfo.waveData_.HasBoss ) {
				// A boss wave plays the warning sound, stops the BGM over 1 second and requests an
				// immediate MAP_BATTLE_FADE_OUT before its banner; other waves only play a sound
				// and the wave-change banner.
				AudioManager.PlaySe( Se.SBosswarning, 1 );
				AudioManager.StopBgm( 1.0f );
				SingletonBehaviour<FadeManager>.Instance.StartFadeRequest(Fade.MAP_BATTLE_FADE_OUT, 0);
				yield return this.HudManager.OnBanner( BattleBanner.Type.BossWave );
			} else {
				AudioManager.PlaySe( Se.SNextstage, 1 );
				yield return this.HudManager.OnBanner( BattleBanner.Type.WaveChange );
			}
		}
	}

	private void OnAvatarRecieveHit(BattleHitInfo<BattleAvatarModel> hitInfo)
	{
		// Null hit info is ignored, so no hit text is spawned.
		if(hitInfo == null) {
			return;
		}

		BattleHud.SpawnHitText(hitInfo);
	}
	#endregion

	private IEnumerator OnBattleStart()
	{
		AudioManager.PlaySe(Se.SNextstage, 1 );

		yield return this.HudManager.OnBanner(BattleBanner.Type.Start);
	}

	private IEnumerator OnBattleFinish(BattleInfo.GameState state)
	{
		// 味方も死亡バナーを出したかったけどタイミングの問題でOnBattleEndが先に呼ばれちゃう
		this.HudManager.DestroyEnemyHud();

		var bannerType = BattleBanner.Type.None;

		// Win and Lose stop the BGM over 0.5 seconds, wait one frame, then play their fanfare or
		// defeat music. Escape only plays the getaway sound. Any other state leaves bannerType as
		// None, so nothing is shown.
		if(state == BattleInfo.GameState.Win) {
			// 戦闘勝利
			bannerType = BattleBanner.Type.WinMapBattle;
			AudioManager.StopBgm( 0.5f );
			yield return null;
			AudioManager.PlayMe(Me.MBattlefanfare);

		} else if(state == BattleInfo.GameState.Escape) {
			// 逃走成功
			bannerType = BattleBanner.Type.Escape;
			AudioManager.PlaySe(Se.SGetaway, -1);

		} else if(state == BattleInfo.GameState.Lose) {
			// 戦闘敗北（逃走でない）
			bannerType = BattleBanner.Type.LoseMapBattle;
			AudioManager.StopBgm( 0.5f );
			yield return null;
			AudioManager.PlayMe(Me.MBattledefeat);
		}

		if(bannerType != BattleBanner.Type.None) {
			yield return this.HudManager.OnBanner(bannerType);

			// チュートリアル戦闘の場合はバナー後にモニターメッセージを隠す
			if( this.GameData.IsTutorial ) {
				SingletonBehaviour<MapMessageHud>.Instance.HideBattleMonitorMessage();
			}
		}
	}

	#region パブリックメソッド

	/// <summary>バトルをはじめる</summary>
	/// <param name="gameData">ゲームデータ</param>
	/// <param name="partyData">パーティデータ</param>
	/// <param name="cachePassword">キャッシュのパスワード</param>
	/// <param name="onBattleFinished">バトル終了したら実行する処理</param>
	public void StartGame(BattleGameData gameData, BattlePartyMemberData partyData, string cachePassword, Action<BattleResult> onBattleFinished)
	{
		// The callback is stored before StopGame, which does not clear it, so it survives the
		// teardown.
		this.onBattleFinished_ = onBattleFinished;

		// StopAllCoroutines inside StopGame also cancels an earlier PlayBattle or OnBattleEnd, so
		// only the new battle's coroutine runs afterwards.
		this.StopGame();

		StartCoroutine(this.PlayBattle(gameData, partyData, cachePassword));
	}

	/// <summary>バトルを終了させる</summary>
	public void StopGame()
	{
		StopAllCoroutines();
		this.Ruler = null;
		if(this.ModelManager != null) {
			this.ModelManager.DestoryModels();
		}

		this.SetActive(false);
	}

	protected BattleEventHandler<BattleAvatarModel> CreateEventHandler()
	{
		// Argument order follows the handler constructor: finish, next wave, hit received, enemy
		// factory, start, and finish banner.
		return new BattleEventHandler<BattleAvatarModel>(
			OnBattleFinished,
			OnNextWave,
			OnAvatarRecieveHit,
			CreateEnemy,
			OnBattleStart,
			OnBattleFinish);
	}

	private void CreateBattleRuler(BattleCacheData cacheData)
	{
		// Ruler becomes non-null here, so Available and GetRuler start returning it from this
		// point.
		this.Ruler = new BattleRuler<BattleAvatarModel>(CreateEventHandler());

		var hudTransform = this.HudManager.PhaseParent;

		this.Ruler.SetWaveStartPhase(new WaveStartPhase<BattleAvatarModel>(this.Field));
		this.Ruler.SetEnemyPreEmptivePhase(new EnemyPreEmptivePhase<BattleAvatarModel>(cacheData));
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.TurnStart, new ModelTurnStartPhase());

		// Tutorial battles use TutorialAllyActionPhase for ally turns; every other phase
		// controller is the same for both kinds of battle.
		if( !this.GameData.IsTutorial ){
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.AllyAction, new AllyActionPhase<BattleAvatarModel>());
		} else {
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.AllyAction, new TutorialAllyActionPhase<BattleAvatarModel>());
		}
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.Chase, new ChasePhase<BattleAvatarModel>());
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.Counter, new ModelCounterPhase());
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.EnemyAction, new EnemyActionPhase<BattleAvatarModel>());
		this.Ruler.SetPhaseContoller(BattleInfo.Phase.TurnEnd, new TurnEndPhase<BattleAvatarModel>());
	}

	/// <summary>バトルを準備して進行する</summary>
	private IEnumerator PlayBattle(BattleGameData gameData, BattlePartyMemberData partyData, string cachePassword)
	{
		// GameData is assigned first because the tutorial check, the cache setup and
		// CreateBattleRuler all read it.
		this.GameData = gameData;

		if(this.GameData.IsTutorial) {
			this.gameObject.AddComponent<BattleTutorialManager>();
		}

		this.HudManager.ShowBanner(BattleBanner.Type.Deployment);

		// キャラとか戦闘処理とかすべてに影響できる建てな
		var cacheHolder = new BattleCacheHolder<BattleAvatarModel>();
		// Cache setup is awaited so that CacheData and IsRestoreCache are ready before the ruler,
		// HUD and field read them.
		yield return cacheHolder.Initialize(cachePassword, this.GameData, partyData.PartyList, partyData.AssistCharaList);
		// 接続・キャラ準備完了まで待機(リザルト前にすると早すぎるため)
		if( this.GameData.BattleType == BattleGameData.Type.MultiQuest ) {
			// Only MultiQuest battles set up the multi controller, using the room reference from
			// GameData.
			this.MultiController.Initialize( this.GameData.GetMultiBattleRoomRefer() );
		}
		this.CreateBattleRuler(cacheHolder.CacheData);

		// ここでやるのはちょいと気持ち悪いぞ
		if( SingletonBehaviour<AudioManager>.IsValid ) {
			this.PrevBgmName = BattleBodyStarter.PrevBgmName;
		}

		// CacheData.WaveNo is a 0-based index into this array, and the HUD shows it plus one. For
		// example, a cached WaveNo of 1 with three waves shows wave 2 of 3 and sets up the field
		// with WaveList[1].
		var waveInfos = this.GameData.WaveList.ToArray();
		this.SetActive(true);

		// Ally avatars take the ruler as their master, so they are created after
		// CreateBattleRuler.
		var allyAvatars = this.SetupAllyTeam(this.Ruler, partyData.PartyList);
		var assitAvatars = this.SetupAssistChara( partyData.AssistCharaList );
		this.Ruler.Initialize(waveInfos, new BattleMemberList<BattleAvatarModel>( allyAvatars, assitAvatars ), cacheHolder );
		this.HudManager.Initialize(allyAvatars, new BattleWaveInfo { waveNo_ = cacheHolder.CacheData.WaveNo + 1, waveNum_ = waveInfos.Length });
		this.Field.Init(this.GameData, this.GameData.WaveList[cacheHolder.CacheData.WaveNo]);

		yield return Yatanokagami.SetAnimation(Yatanokagami.AnimationType.Battle);
		yield return this.HudManager.OnBattleStart();
		
		this.HudManager.HideBanner(BattleBanner.Type.Deployment);

		// キャッシュから再開した場合はボス警報発動しない
		if( !cacheHolder.IsRestoreCache ) {
			if(waveInfos[cacheHolder.CacheData.WaveNo].HasBoss) {
				yield return this.HudManager.OnBanner( BattleBanner.Type.BossWave );
			}
		}

		// The fade-in mirrors the last fade-out request: after MAP_BATTLE_FADE_OUT it uses
		// MAP_BATTLE_FADE_IN, otherwise MENU_BATTLE_FADE_IN, over 0.3 seconds.
		yield return FadeManager.StartFade(SingletonBehaviour<FadeManager>.Instance.LastRequestType == Fade.MAP_BATTLE_FADE_OUT ? Fade.MAP_BATTLE_FADE_IN : Fade.MENU_BATTLE_FADE_IN, 0.3f);

		IDisposable onStartPhase = null;
		// In multi battles, each phase start is forwarded to GameData while Ruler is non-null and
		// Available. The using block disposes the subscription when Execute finishes, and a null
		// onStartPhase is simply skipped by using.
		if( IsMultiBattle ) {
			onStartPhase = this.Ruler.OnStartPhaseAsObservable()
				.Where(r => this.Ruler != null && this.Ruler.Available)
				.Subscribe( p => { this.GameData.OnStartPhase(p); });
		}
		using( onStartPhase )
		yield return this.Ruler.Execute();
	}
	#endregion

	#region フィールド

	/// <summary>
	/// Finders for the child components behind the manager properties; each caches what it finds
	/// under this transform.
	/// </summary>
	private CachedComponentFinder<BattleArea> field_ = new CachedComponentFinder<BattleArea>(string.Empty);
	private CachedComponentFinder<BattleModelManager> modelManager_ = new CachedComponentFinder<BattleModelManager>(string.Empty);
	private CachedComponentFinder<BattleHud> hud_ = new CachedComponentFinder<BattleHud>(string.Empty);
	private CachedComponentFinder<BattleEffectManager> effectManager_ = new CachedComponentFinder<BattleEffectManager>(string.Empty);
	private CachedComponentFinder<BattleUIEffectManager> uiEffectManager_ = new CachedComponentFinder<BattleUIEffectManager>(string.Empty);
	private CachedComponentFinder<BattleDialogManager> dialogManager_ = new CachedComponentFinder<BattleDialogManager>(string.Empty);
	private CachedComponentFinder<BattleMultiController> cachedMultiController_ = new CachedComponentFinder<BattleMultiController>("MultiController");
	/// <summary>
	/// A single generator exposed through Random; StopGame does not replace it.
	/// </summary>
	private XorShift random_ = new XorShift();

	/// <summary>
	/// Set by StartGame and called at the end of OnBattleEnd.
	/// </summary>
	private Action<BattleResult> onBattleFinished_;
	#endregion
}
