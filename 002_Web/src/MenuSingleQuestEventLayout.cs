/*
 * Event tab of the single-quest scene. Start groups the Event-type quests by parent event id. For
 * each event that loads and has not yet ended, it builds a bellows with the event's banner and one
 * plate per quest, and each plate's click leads to the preparation scene. The bool given to each
 * bellows is true only for the event set through SetSelectEventId. The master list, root object,
 * reward dialog and event id must be set before Start runs, and Update pushes any change in the
 * saved difficulty to every plate.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// シングルクエスト・イベントレイアウトクラス
/// </summary>
public class MenuSingleQuestEventLayout : MenuQuestLayout
{
    [SerializeField]
    private float bellowWait_ = 0.05f;
    /// <summary>
    /// It defaults to -1 until SetSelectEventId is called.
    /// </summary>
    private int eventId_ = -1;
	private List<MenuBellowsControl> bellows_ = null;
    MenuQuestSelect.Difficulty diffId_;
		
    // 起動処理
    void Start()
    {
        diffId_ = Singleton<LocalSaveData.Body>.Instance.questDifficulty_;

        // 現在開催中の全イベントクエストをイベント毎に分けて集計
        Dictionary<int, List<QuestMasterData>> eClearList = new Dictionary<int, List<QuestMasterData>>();
        // Start reads MasterList, so SetQuestMasterList must be called before this component's
        // Start.
        IEnumerable<QuestMasterData> eList = MasterList.QuestData.Where(masterData => masterData.type_ == QuestType.Event);
        foreach (QuestMasterData qData in eList) {
            List<QuestMasterData> data = null;
            // The list for an event is created the first time one of its quests appears; later
            // quests join that same list.
            if (!eClearList.TryGetValue(qData.parentEventId_, out data)) {
                data = new List<QuestMasterData>();
                eClearList[qData.parentEventId_] = data;
            }
            data.Add(qData);
        }

		Transform listTr = RootObject.transform.Find ("scroll/Viewport/QuestList");
        var layout = listTr.GetComponent<VerticalLayoutGroup>();

        var rect = layout.transform as RectTransform;
        // The list's size is reset to zero before any bellows are added under it.
        rect.sizeDelta = new Vector2(0, 0);

        bellows_ = new List<MenuBellowsControl>();
        MenuLocalDataUtility data_ = Singleton<MenuLocalDataUtility>.Instance;

        foreach( int evId in eClearList.Keys ) {
            var qList = eClearList[evId];

            var evMasterData = EventMasterData.Load(evId);
            if (evMasterData == null) {
                continue;
            }

            // 終了しているイベントは表示しない
            bool isFinished = (evMasterData.endDate_.DateTime).CompareTo(System.DateTime.Now) < 0;
            if (isFinished) {
                continue;
            }

            // 蛇腹生成
            MenuBellowsControl bc = new MenuBellowsControl(rect, Banner, bellowWait_, (eventId_ == evId));
            bellows_.Add(bc);

            // バナー
            var banner = bc.Title.transform.Find("BannerImage").GetComponent<Image>();
            banner.sprite = ResourceLoader.Load<Sprite>(evMasterData.bannerImageName_, ResourceLoader.DataFolder.BannerImage);

			// 蛇腹の中身を生成
			foreach( QuestMasterData qData in qList) {
                // Plate names combine the event id and the quest id, so event 3 with quest 101
                // gives plate3_101.
                MenuQuestPlate plate = new MenuQuestPlate(rect, "plate" + evId.ToString() + "_" +qData.id_.ToString(), diffId_, RewardDialog);
                plate.Setup(qData, data_.IsClearedQuestId(qData.id_));
                AddPlate(plate);
                // A parameter object is built per quest and captured by its own delegate, so each
                // plate starts its own quest.
                SetBellowEvent(bc, plate.Root.gameObject, qData);
            }

            bc.SetupLayoutHeight();
        }
    }

    void Update()
    {
        // The saved difficulty is polled every frame; plates are updated only on the frame where
        // it differs from the last value seen.
        if (diffId_ != Singleton<LocalSaveData.Body>.Instance.questDifficulty_)
        {
            // 難易度変更
            diffId_ = Singleton<LocalSaveData.Body>.Instance.questDifficulty_;
            SetPlateDifficulty(diffId_);
        }
    }

    /// <summary>
    /// コールバック設定
    /// </summary>
    /// <param name="bellow"></param>
    /// <param name="obj"></param>
    private void SetBellowEvent(MenuBellowsControl bellow, GameObject obj, QuestMasterData masterData)
    {
        MenuSallyParam.QuestSelect param = new MenuSallyParam.QuestSelect();
        param.MasterData = masterData;
        bellow.AddItem(obj, delegate
        {
            LoadNextScene(param);
        });
    }

	/// <summary>
	/// 最初に開く蛇腹の、イベントIDを設定する
	/// </summary>
	/// <param name="eventId">表示している蛇腹のイベントID</param>
	public void SetSelectEventId(int eventId)
	{
		eventId_ = eventId;
	}
}
