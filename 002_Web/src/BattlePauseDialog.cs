/*
 * Builds and runs the battle pause screen. On the first open it loads the pause layout under the
 * dialog and connects the base OK dialog to that layout's animator and return button. On every
 * open it fills in the quest name, turn, zenny, drop count, ally entries and enemy name plates
 * from the battle ruler. While the dialog is open Time.timeScale is zero, so its animators run on
 * unscaled time. Per-frame subscriptions close the enemy condition plate on a mouse release and
 * close the character detail view once it reports going back. Ally and enemy entries sit in two
 * lists and are reused across opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class BattlePauseDialog : OKDialog
{
	/// <summary>
	/// Ally entries are created on demand by GetOrAddAllyStatus. Entry i is bound to child i of
	/// AllySpace.
	/// </summary>
	private List<BattlePauseAllyStatus> allyStatusList_ = new List<BattlePauseAllyStatus>();

	/// <summary>
	/// Enemy entries are created on demand, each with its own name plate. Entries left over from a
	/// larger earlier battle stay in the list.
	/// </summary>
	private List<BattlePauseEnemyStatus> enemyStatusList_ = new List<BattlePauseEnemyStatus>();

	private RectTransform PauseTransform
	{
		get;
		set;
	}

	private Transform AllySpace
	{
		get;
		set;
	}

	private TextMeshProUGUI QuestNameText
	{
		get;
		set;
	}

	private TextMeshProUGUI TurnText
	{
		get;
		set;
	}

	private TextMeshProUGUI ZennyText
	{
		get;
		set;
	}

	private TextMeshProUGUI DropItemText
	{
		get;
		set;
	}

	private BattlePauseEnemyConditionPlate EnemyConditionPlate
	{
		get;
		set;
	}

	private bool IsShowDetail
	{
		get;
		set;
	}

	private MenuYaorozuDetail YaorozuDetail
	{
		get;
		set;
	}

	protected override void Start()
	{
		base.Start();
		// While the condition plate is shown, any release of the left mouse button closes it. The
		// release also reactivates every enemy entry, since ShowEnemyConditionPlate left only the
		// tapped one active.
		this.UpdateAsObservable().Where((UniRx.Unit _) => this.EnemyConditionPlate != null && this.EnemyConditionPlate.IsShow).Where((UniRx.Unit _) => Input.GetMouseButtonUp(0)).Subscribe(delegate(UniRx.Unit _)
		{
			foreach (BattlePauseEnemyStatus current in this.enemyStatusList_)
			{
				current.SetActive(true);
			}
			this.EnemyConditionPlate.Hide();
			AudioManager.PlaySe(Se.SCancel, -1);
		});
		// The back flag is cleared first so the same request is not handled again on the next
		// frame.
		this.UpdateAsObservable().Where((UniRx.Unit _) => this.YaorozuDetail != null && this.IsShowDetail && this.YaorozuDetail.IsBack).Subscribe(delegate(UniRx.Unit _)
		{
			this.YaorozuDetail.ClearBackFlag();
			this.IsShowDetail = false;
			this.YaorozuDetail.SetActive(false);
		});
	}

	/// <summary>
	/// A null PauseTransform marks the first open, so the layout is built only once. The animator
	/// update modes and the button sound are set one frame after the layout is created. Unscaled
	/// time is needed because the dialog freezes Time.timeScale.
	/// </summary>
	private IEnumerator WaitForInit()
	{
		if (this.PauseTransform == null)
		{
			this.InstantiateAndInitComponent();
			yield return null;
			this.SetAnimatorUpdateMode(AnimatorUpdateMode.UnscaledTime);
			this.OkButton.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
			this.OkButton.GetComponent<ExButton>().SetButtonSE(ExButton.SEType.Cancel);
		}
		yield break;
	}

	private void InstantiateAndInitComponent()
	{
		this.PauseTransform = ResourceLoader.LoadAndInstantiate<RectTransform>("Pause/BattlePause", ResourceLoader.DataFolder.BattleUI, base.transform, false, true);
		// Earlier siblings are drawn first, so the pause layout sits behind the dialog's other
		// children, such as the detail view that ShowYaorozuDetail finds.
		this.PauseTransform.SetAsFirstSibling();
		base.Setup(this.PauseTransform.GetComponent<Animator>(), this.PauseTransform.GetChildComponent<Button>("FooterBtn/BtnBattleReturn"), this.CachedTapguard);
		this.QuestNameText = this.PauseTransform.GetChildComponent<TextMeshProUGUI>("HeaderSpace/Info/TitleSpace/TextQuestName");
		this.AllySpace = this.PauseTransform.Find("AllySpace");
		// The group name is put into the path template. For example "TurnSpace" gives
		// HeaderSpace/GetThings/LayoutGroup/TurnSpace/Body/TextCount.
		this.TurnText = this.PauseTransform.GetChildComponent<TextMeshProUGUI>("HeaderSpace/GetThings/LayoutGroup/{0}/Body/".Formats(new object[]
		{
			"TurnSpace"
		}) + "TextCount");
		this.ZennyText = this.PauseTransform.GetChildComponent<TextMeshProUGUI>("HeaderSpace/GetThings/LayoutGroup/{0}/Body/".Formats(new object[]
		{
			"Zenny"
		}) + "TextVal");
		this.DropItemText = this.PauseTransform.GetChildComponent<TextMeshProUGUI>("HeaderSpace/GetThings/LayoutGroup/{0}/Body/".Formats(new object[]
		{
			"Treasure"
		}) + "TextVal");
		this.EnemyConditionPlate = new BattlePauseEnemyConditionPlate(this, this.PauseTransform);
	}

	/// <summary>
	/// Does nothing when no battle is available. Otherwise it hides the HUD header, builds the
	/// layout if needed, fills it, and waits one frame. Only then does it freeze time and run the
	/// base open/close sequence. After closing, it turns the enemy plates off again, and OnClose
	/// shows the header again.
	/// </summary>
	public override IEnumerator WaitForOpen2Close()
	{
		if (Battle.Available)
		{
			SingletonBehaviour<Battle>.Instance.HudManager.Header.gameObject.SetActive(false);
			yield return this.WaitForInit();
			this.SetUp();
			yield return null;
			// The previous time scale is saved and restored rather than reset to 1, so any earlier
			// battle speed setting survives the pause.
			float lastScale = Time.timeScale;
			Time.timeScale = 0f;
			yield return base.WaitForOpen2Close();
			Time.timeScale = lastScale;
			foreach (BattlePauseEnemyStatus current in this.enemyStatusList_)
			{
				current.SetActive(false);
			}
		}
		yield break;
	}

	protected override void OnClose()
	{
		base.OnClose();
		SingletonBehaviour<Battle>.Instance.HudManager.Header.gameObject.SetActive(true);
	}

	private void SetUp()
	{
		BattleRuler<BattleAvatarModel> ruler = Battle.GetRuler();
		// The enemies seen from the Ally team are listed, keeping only those whose HasHp is true.
		List<BattleAvatar<BattleAvatarModel>> list = (from c in ruler.GetEnemies(BattleInfo.Team.Ally)
		where c.HasHp
		select c).ToList<BattleAvatar<BattleAvatarModel>>();
		List<BattleAvatar<BattleAvatarModel>> allies = ruler.GetAllies(BattleInfo.Team.Ally);
		
		for (int i = 0; i < allies.Count; i++)
		{
			BattlePauseAllyStatus orAddAllyStatus = this.GetOrAddAllyStatus(i);
			// Each loop pass captures its own ally, so each button opens the detail view for its
			// own character.
			var ally = allies[i];
			orAddAllyStatus.SetUp(ally);
			// Listeners are cleared first, because reused entries would otherwise pile up handlers
			// from earlier opens.
			orAddAllyStatus.SequenceButton.onClick.RemoveAllListeners();
			orAddAllyStatus.SequenceButton.onClick.AddListener(delegate
			{
				this.ShowYaorozuDetail(ally.Data.CharaData as YaorozuData);
			});
		}
		for (int j = 0; j < list.Count; j++)
		{
			BattlePauseEnemyStatus orAddEnemyStatus = this.GetOrAddEnemyStatus(j);
			orAddEnemyStatus.SetUp(list[j]);
		}
		// Entries beyond the current enemy count lose their Avatar. For example, with 3 entries
		// pooled and 2 enemies alive, entry 2 is cleared.
		for (int k = list.Count; k < this.enemyStatusList_.Count; k++)
		{
			this.enemyStatusList_[k].Avatar = null;
			this.enemyStatusList_[k].SetActive(false);
		}
		this.QuestNameText.text = SingletonBehaviour<Battle>.Instance.GameData.Name;
		this.TurnText.text = ruler.TurnNo.ToString();
		this.ZennyText.text = ruler.DropZenny.ToString();
		this.DropItemText.text = ruler.DropItemNum.ToString();
	}

	/// <summary>
	/// The detail view is looked up by name and initialized only on first use, then refilled for
	/// each character.
	/// </summary>
	private void ShowYaorozuDetail(YaorozuData chara)
	{
		if (this.YaorozuDetail == null)
		{
			this.YaorozuDetail = base.transform.GetChildComponent<MenuYaorozuDetail>("YaorozuDetail");
			this.YaorozuDetail.Initialize(MenuYaorozuDetail.Mode.Simple);
		}
		MenuCharacterData menuCharacterData = new MenuCharacterData(chara, -1);
		this.YaorozuDetail.SetActive(true);
		this.YaorozuDetail.SetYaorozuData(menuCharacterData);
		this.IsShowDetail = true;
	}

	/// <summary>
	/// Taps are ignored while a plate is already shown. Otherwise it plays the OK sound, leaves
	/// only the tapped enemy's entry active and opens the plate next to it.
	/// </summary>
	public void ShowEnemyConditionPlate(BattlePauseEnemyStatus status)
	{
		if (this.EnemyConditionPlate.IsShow)
		{
			return;
		}
		AudioManager.PlaySe(Se.SOk, -1);
		foreach (BattlePauseEnemyStatus current in this.enemyStatusList_)
		{
			current.SetActive(status == current);
		}
		// Half the name plate's width is passed so the plate can be placed just past the name
		// plate's edge.
		this.EnemyConditionPlate.Show(status.CachedRect.anchoredPosition, status.CachedPlateRect.sizeDelta.x / 2f, status.Avatar);
	}

	/// <summary>
	/// Runs coroutines on this dialog for helper classes that cannot run them on their own.
	/// </summary>
	public void StartPauseCoroutine(IEnumerator coroutine)
	{
		base.StartCoroutine(coroutine);
	}

	/// <summary>
	/// An entry is created only for the first index not yet in the pool. AllySpace needs at least
	/// index+1 children for GetChild to succeed.
	/// </summary>
	private BattlePauseAllyStatus GetOrAddAllyStatus(int index)
	{
		if (this.allyStatusList_.Count > index)
		{
			return this.allyStatusList_[index];
		}
		BattlePauseAllyStatus battlePauseAllyStatus = new BattlePauseAllyStatus(this, this.AllySpace.GetChild(index));
		this.allyStatusList_.Add(battlePauseAllyStatus);
		return battlePauseAllyStatus;
	}

	/// <summary>
	/// Each new enemy entry instantiates its own name plate under PauseTransform.
	/// </summary>
	private BattlePauseEnemyStatus GetOrAddEnemyStatus(int index)
	{
		if (this.enemyStatusList_.Count > index)
		{
			return this.enemyStatusList_[index];
		}
		BattlePauseEnemyStatus battlePauseEnemyStatus = new BattlePauseEnemyStatus(this, this.PauseTransform);
		this.enemyStatusList_.Add(battlePauseEnemyStatus);
		return battlePauseEnemyStatus;
	}
}
