/*
 * Abstract base for a quest selection scene. Awake builds the in/out animator, the milestone
 * header, an empty master list and the reward dialog. If a "Btn" child exists, it also wires the
 * difficulty button with its markers and label, and then calls the subclass's ProcAwake. Start
 * either shows the manager's header and footer or plays its own fade-in, then calls ProcStart.
 * Pressing the difficulty button moves to the next difficulty allowed by the player's rank, saves
 * it in local save data and updates the button; layouts such as MenuSingleQuestEventLayout poll
 * that saved value. The static helpers apply rank thresholds and per-difficulty level additions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// クエスト選択シーン
/// </summary>
public abstract class MenuQuestSelect : MonoBehaviour
{
    public enum Difficulty
    {
        Normal = 0,
        Hard,
        VeryHard
    };

    // 演出制御
    private MenuMilestone		    milestone_;
    private MenuInOutAnimator animator_;


    private MenuQuestMasterList masterList_ = null;
	private MenuQuestSelectDialog rewardDialog_ = null;
    private Dictionary<Difficulty, GameObject> dict_ = null;
    private TextMeshProUGUI diffText_ = null;
    private ExButton difficultyBtn_ = null;

	protected abstract void ProcAwake();
	protected abstract void ProcStart();

    protected MenuQuestMasterList	MasterList{ get { return masterList_; } set { masterList_ = value; } }
	public MenuQuestSelectDialog	RewardDialog{ get { return rewardDialog_; } }

	public ExButton DifficultyButton{ get { return difficultyBtn_; } }

	//------------------------------------
	// 引き渡しパラメータ
	//------------------------------------
	public class DeliverParam
	{
		/// <summary>
		/// This parameter is passed between scenes through MenuManager.DeliverObject;
		/// MenuSingleQuestSelect reads it in ProcAwake.
		/// </summary>
		public MenuQuestMasterList MasterList { get; private set; }

		public EventMasterData EventMasterData { get; private set; }

		//コンストラクタ
		public DeliverParam()
		{
			// 初期化
			Setup(null, null);
		}

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void Setup(MenuQuestMasterList masterList, EventMasterData evMasterData)
		{
			MasterList = masterList;
			this.EventMasterData = evMasterData;
		}
	};

    // 初期化
    void Awake()
    {
        // Animator設定
    		animator_ = new MenuInOutAnimator (GetComponent<Animator> ());

        // マイルストーン
    		milestone_ = new MenuMilestone (transform, name + "Milestone");
    		milestone_.Title.text = MixedTextMasterData.GetValue ("MenuTitleQuestSelect");

    		// クエスト情報
    		masterList_ = new MenuQuestMasterList ();
		rewardDialog_ = new MenuQuestSelectDialog(transform);
		// A zero scale draws the dialog at no size on screen until something rescales it.
		rewardDialog_.RootObject.transform.localScale = Vector3.zero;

		// 難易度
		dict_ = new Dictionary<Difficulty, GameObject>();
		{
			var t = transform.Find("Btn");
            // Without a Btn child, difficultyBtn_ and diffText_ stay null and dict_ stays empty,
            // so SetQuestDifficulty then finds no entry and changes nothing.
            if (t != null)
            {
                difficultyBtn_ = t.GetComponent<ExButton>();
                difficultyBtn_.onClick.AddListener(SwitchQuestDifficulty);

                // The markers sit one level deeper, under Btn/Normal, which itself holds the
                // Normal, Hard and VeryHard children.
                t = t.Find("Normal");
                dict_[Difficulty.Normal] = t.Find("Normal").gameObject;
                dict_[Difficulty.Hard] = t.Find("Hard").gameObject;
                dict_[Difficulty.VeryHard] = t.Find("VeryHard").gameObject;

                diffText_ = t.Find("TextSpace/TextDifficulty").GetComponent<TextMeshProUGUI>();
            }
		}
		
		// The subclass hook runs last, so ProcAwake can already use RewardDialog, MasterList and
		// DifficultyButton.
		ProcAwake ();
    }

	// 初期化
	void Start()
	{       
		// ヘッダフッター
		if (SingletonBehaviour<MenuManager>.Instance == null) {
			StartCoroutine (FadeIn ());
		} else {
			SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive (true);           
		}

		ProcStart ();
	}

    /// <summary>
    /// 戻るシーンコールバック
    /// </summary>
    protected void BackButtonCallback()
    {
        MenuManager.LoadStart(MenuManager.Scene.Home);
    }

    /// <summary>
    /// 入場演出を行う
    /// </summary>
    public IEnumerator FadeIn()
    {
        // Animator インスタンス待ち
        yield return new WaitWhile(() => animator_ == null);
        animator_.In();

        // マイルストーン演出
        if (milestone_ != null)
        {
            milestone_.In();			
        }

        // The coroutine finishes only once layer 0 of the animator is in the "Show" state.
        yield return new WaitWhile(() => !animator_.IsName (0, "Show"));
    }

    /// <summary>
    /// 退場演出を行う
    /// </summary>
    public IEnumerator FadeOut()
    {
        // Animator インスタンス待ち
        yield return new WaitWhile(() => animator_ == null);
        animator_.Out();

        // マイルストーン演出
        if (milestone_ != null)
        {
            milestone_.Out();			
        }

        // The coroutine finishes only once layer 0 of the animator is in the "Hide" state.
        yield return new WaitWhile(() => !animator_.IsName (0, "Hide"));
    }

    /// <summary>
    /// クエスト難易度を切り替える
    /// </summary>
    private void SwitchQuestDifficulty()
    {
        Difficulty diffId = Singleton<LocalSaveData.Body>.Instance.questDifficulty_;
        // The new value is saved before the display updates, so pollers of questDifficulty_ see
        // the change on their next check.
        diffId = GetNextQuestDifficulty(diffId);

        Singleton<LocalSaveData.Body>.Instance.questDifficulty_ = diffId;
        Singleton<LocalSaveData.Body>.Instance.Save();

        SetQuestDifficulty(diffId);
    }

	/// <summary>
	/// 次のクエスト難易度を取得する
	/// </summary>
	/// <param name="diffId">現在の</param>
    private Difficulty GetNextQuestDifficulty(Difficulty diffId)
    {
        Difficulty ret = Difficulty.Normal;

        PlayerData uData = LoadUserData.Player;
        // At or below the hard-mode rank the result is always Normal. Above it, the cycle is
        // Normal, Hard, then VeryHard or back to Normal.
        if (IsOverCasualRank(uData.Rank))
        {
            // 上級解放ランク
            int rank = 65;
            switch (diffId)
            {
                case Difficulty.Normal:
                    ret = Difficulty.Hard;
                    break;
                case Difficulty.Hard:
                    if (SingletonBehaviour<MenuManager>.IsValid)
                    {
                        MenuSettingData data = SingletonBehaviour<MenuManager>.Instance.SettingData;
                        rank = data.VeryHardModeOpenRank;
                    }
                    // The rank must be strictly above the limit. With the defaults, rank 60 goes
                    // from Hard back to Normal, while rank 70 goes from Hard to VeryHard.
                    ret = (uData.Rank > rank) ? Difficulty.VeryHard : Difficulty.Normal;
                    break;
                case Difficulty.VeryHard:
                    ret = Difficulty.Normal;
                    break;
            }
        }

        return ret;
    }

	/// <summary>
	/// クエスト難易度を設定する
	/// </summary>
    protected void SetQuestDifficulty(Difficulty diffId)
    {
        // Every marker is hidden first so that exactly one is left visible when the difficulty is
        // found.
        foreach (GameObject g in dict_.Values)
        {
            g.SetActive(false);
        }

        GameObject obj;
        if (dict_.TryGetValue(diffId, out obj))
        {
            obj.SetActive(true);
            string txtId = "QuestDifficultyNormal";
            switch (diffId)
            {
                case Difficulty.Hard:
                    txtId = "QuestDifficultyHard";
                    break;
                case Difficulty.VeryHard:
                    txtId = "QuestDifficultyVeryHard";
                    break;
                default:
                    break;
            }
            // This line is only reached when dict_ holds the difficulty, which happens only when
            // diffText_ was also found in Awake.
            diffText_.text = MixedTextMasterData.GetValue(txtId);
        }
    }

    /// <summary>
    /// 最終レベル算出
    /// </summary>
    /// <param name="lv"></param>
    /// <param name="diffId"></param>
    /// <param name="masterData"></param>
    /// <returns></returns>
    public static int DifficultyReviseLevel(int lv, Difficulty diffId, QuestMasterData masterData)
    {
        // Normal, or any value not listed below, returns the level unchanged.
        int ret = lv;

        switch (diffId)
        {
           case Difficulty.Hard:
               ret += masterData.hardModeAddLevel_;
                break;
            case Difficulty.VeryHard:
                ret += masterData.veryHardModeAddLevel_;
                break;
        }
        return ret;
    }

    /// <summary>
    /// キャンペーンランクを超えているか
    /// </summary>
    /// <param name="rank">確認するランク</param>
    /// <returns>キャンペーンランクを超えていればTrue</returns>
    public static bool IsOverCasualRank(int rank)
    {
        // 50 is the fallback hard-mode rank, used when no MenuManager is valid.
        int rankLimit = 50;
        if (SingletonBehaviour<MenuManager>.IsValid)
        {
            MenuSettingData data = SingletonBehaviour<MenuManager>.Instance.SettingData;
            rankLimit = data.HardModeOpenRank;
        }

        // The check is strict, so rank 50 against a limit of 50 is not over.
        bool ret = rank > rankLimit;
        return ret;
    }
}
