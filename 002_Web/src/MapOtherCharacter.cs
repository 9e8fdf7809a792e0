/*
 * Drives the map avatar of a networked player, and the object survives scene loads. A remote copy
 * initializes either from its instantiation data or by asking the owner through
 * RecvInitializeRequest, which answers with RecvInitialize. RecvInitialize waits for MapBody,
 * parents the object under the map interior, loads the character model under CharaPos, swaps in
 * the idle motion and builds the player mark. The owner's copy is set up through Initialize, which
 * stores the character id that it later sends back.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class MapOtherCharacter : PelnoTia.MonoBehaviour {

	private Transform charaTransform_;

	/// <summary>
	/// Each finder gets a child path, and the getters pass the root to search under: CharaPos under
	/// this object, NamePos under CharaPos, and the animator under the loaded model, so
	/// CharaAnimator needs charaTransform_ to be set first.
	/// </summary>
	CachedComponentFinder<Transform> cachedCharaPos_ = new CachedComponentFinder<Transform>("CharaPos");
	CachedComponentFinder<Transform> cachedNamePos_ = new CachedComponentFinder<Transform>("NamePos");
	CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>("Setting/Top/");

    private Transform CharaPos
    {
        get
        {
            return cachedCharaPos_.GetComponent(transform);
        }
    }
    private Transform NamePos
    {
        get
        {
            return cachedNamePos_.GetComponent(CharaPos);
        }
    }

    Animator CharaAnimator
    {
        get
        {
            return cachedAnimator_.GetComponent(charaTransform_);
        }
    }

    //キャラクターIDを保存します
    int charaId_;

    private MapPlayerMark playerMark_;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    IEnumerator Start()
    {
		transform.position = new Vector3(0, 0, -5.5f);


        //マネージャー初期化待ち
        yield return new WaitUntil(() => SingletonBehaviour<MapBody>.IsValid);

        // Only remote copies run the rest; the owner's copy is set up through Initialize.
        if(monobitView.isMine == false) {
			//インスタンス作成時に送られた情報から初期化を行います
			//自分の作ったオブジェクトでなければ
			if(monobitView.instantiationData != null) {
				//作られた時のデータがあれば

				int charaId = (int)((object[])monobitView.instantiationData)[0];           //キャラクターID
				// instantiationData must be an object array holding the character id, the player
				// id and the name in that order; other element types make these casts throw.
				int mPlayerId = (int)((object[])monobitView.instantiationData)[1];           //MonobitId
				string name = (string)((object[])monobitView.instantiationData)[2];           //名前

				RecvInitialize(charaId, mPlayerId, name);
			} else if(MapBody.Available && MapBody.GetMultiController() != null) {
				//作られた初期化情報がなければ
				this.RPC("RecvInitializeRequest", monobitView.owner, MapBody.GetMultiController().PlayerId);
			}

			//キャラクターの実際の座標調整を行います
			transform.Find("CharaPos").SetLocalScale2D(MapCharacterModelManager.Param.CharacterLocalScale * Vector2.one);


            // After setup, waits for the controller and its player list, then keeps waiting until
            // the owner's MonobitId appears among the players or the quest ends.
            yield return new WaitUntil(()=> MapBody.GetMultiController());
            var controller = MapBody.GetMultiController();
            yield return new WaitUntil(()=> controller.Players.Count> 0);
            // なぜ必要かわかっていないが、キャラクターの表示が崩れる問題への回避策
            yield return new WaitForSeconds(1f);
            //自機情報が来てないときはまってあげる
            while(!MapBody.IsQuestFinished && controller.Players.SelfOrEmpty().Any(p=> p.Value.MonobitId == monobitView.ownerId)==false) {
                if(controller.IsDisconnectDialogOpening) {
                    //切断ダイアログが開いてたら
                    //これが終わってから再開
                    yield return new WaitUntil(() => controller.IsDisconnectDialogOpening == false);
                }
                //わかんないけど終わってたら離脱
                if(MapBody.IsQuestFinished) {
                    yield break;
                }

                // Each pass waits for the next batch of player data before the loop condition is
                // checked again.
                yield return controller.WaitForOtherMapMonobitPlayerData();
            }
       }
    }

    void OnDestroy()
    {
        if(playerMark_ != null) {
            playerMark_.Destroy();
            playerMark_ = null;
        }

		charaTransform_ = null;
    }

    void Update()
    {
        if(monobitView.isMine == false && MapField.Available) {
            transform.SetLocalScale2D(Vector2.one * MapField.GetScaleOrDefault());
        }

		if (monobitView.isMine == true) {
			transform.SetLocalPos2D(Vector2.zero);
		}

        if(playerMark_ != null) {
            playerMark_.Update();
        }
    }

    /// <summary>
    /// Owner-side setup: uses the local user's name for the mark and keeps charaId_ so that
    /// RecvInitializeRequest can send it to players who ask for it.
    /// </summary>
    public void Initialize(int charaId, int questMultiPlayerId)
    {
        string name = Singleton<LoadUserData>.Instance.Data.Player.Name;
        CreatePlayerMark(questMultiPlayerId, name);

        //キャラクターIDを無理やり保存する
        //プロセス内のキャラクターの配置タイミングがRPCコールと被る可能性があるため再利用する
        charaId_ = charaId;
    }

    /// <summary>
    /// Also called directly from Start; the work runs in a coroutine because MapBody may not be
    /// ready yet.
    /// </summary>
    [MunRPC]
    void RecvInitialize(int charaId, int questMultiPlayerId, string playerName)
    {
        StartCoroutine(WaitForInit(charaId, questMultiPlayerId, playerName));
    }

    IEnumerator WaitForInit(int charaId, int questMultiPlayerId, string playerName)
    {
        yield return new WaitUntil(() => SingletonBehaviour<MapBody>.IsValid);

        transform.SetParent(SingletonBehaviour<MapBody>.Instance.InteriorObjects, false);

        Object prefab = ResourceLoader.Load(charaId, ResourceLoader.DataFolder.BattleYaorozu);
        GameObject obj = Object.Instantiate(prefab, CharaPos, false) as GameObject;
		charaTransform_ = obj.transform;

        // ReplaceAnimation casts this controller to AnimatorOverrideController, so the loaded
        // asset must be one or the override throws.
        CharaAnimator.runtimeAnimatorController = AnimatorExtensions.LoadRuntimeAnimator("Map/ModelAnimation/SdChara/MapModelAnimator");

        //モーションデータを確認して代わりのモーションを突っ込みます
        YaorozuMasterData yaorozuMaster = YaorozuMasterData.Load(charaId);
        MotionPatternData motionPattern = MotionPatternData.Load(yaorozuMaster.motionPetternId_);

        ReplaceAnimation("Idle", motionPattern.IdleMotion);

        CreatePlayerMark(questMultiPlayerId, playerName);
    }

    /// <summary>
    /// Runs on the owner's copy: maps the requester's game player id to its MonobitId through the
    /// controller, then sends RecvInitialize to that network player only.
    /// </summary>
    [MunRPC]
    void RecvInitializeRequest(int playerId)
    {
        var player = AlneTec.NormerelNetwork.playerList.FirstOrDefault(p => p.ID == MapBody.GetMultiController().Players[playerId].MonobitId);
        this.RPC("RecvInitialize", player, charaId_, MapBody.GetMultiController().PlayerId, Singleton<LoadUserData>.Instance.Data.Player.Name);
    }

	/// <summary>
	/// Overrides the clip named "dummy" plus the state name, so "Idle" replaces the dummyIdle clip.
	/// </summary>
	void ReplaceAnimation(string stateName, AnimationClip clip) {
        var overrideController  = CharaAnimator.runtimeAnimatorController as AnimatorOverrideController;
        var stateClipName = "dummy" + stateName;
        overrideController[stateClipName] = clip;
	}

    void CreatePlayerMark(int questMultiPlayerId, string playerName)
    {
        playerMark_ = new MapPlayerMark(questMultiPlayerId, playerName, SingletonBehaviour<MapCharacterModelManager>.Instance.playerMarkTransform_, CharaPos, NamePos);
    }
}
