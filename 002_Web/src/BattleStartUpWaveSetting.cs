/*
 * Drives the wave settings panel of the battle start-up editor. An enemy group number loads every
 * wave of that group, and each wave gets a cloned plate that lists its enemies by size in up to
 * six id fields, plus a toggle that opens BattleStartUpEnemyLayout for that wave. Only one wave is
 * in placement mode at a time: placementModeWaveNo_ tracks which one and is -1 when none is.
 * Editing an id field replaces the enemy at the position given by the field's order label and
 * rebuilds the layout if that wave is shown. Edits raise isNeedSave_ or the layout's IsNeedSave,
 * and SaveLayout clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;

public class BattleStartUpWaveSetting : MonoBehaviour
{
    public GameObject waveSettingPlatePrefab_;

    public GameObject layout_;

    public InputField enemyGroupNo_;

    public BattleStartUpEnemyLayout enemyLayout_;

    /// <summary>
    /// Mark textures loaded in Init; SetEnemyInputLayout and SetEnemyName turn them into sprites,
    /// so Init has to run before any plate is built.
    /// </summary>
    private Texture2D successedMarkTexture_;

    private Texture2D failedMarkTexture_;

    private List<GameObject> wavePlateList_ = new List<GameObject>();

    /// <summary>
    /// Index of the wave currently shown in the enemy layout, or -1 when none is shown.
    /// </summary>
    private int placementModeWaveNo_ = -1;

    public List<BattleWaveData> WaveDataList { get; private set; }
    /// <summary>
    /// Throws if the field text is not an integer.
    /// </summary>
    public int EnemyGroupNo { get { return int.Parse(enemyGroupNo_.text); } }

    /// <summary>
    /// Each size section of a plate has this many id fields, IdInputField1 to IdInputField6;
    /// enemies of one size beyond this count get no field.
    /// </summary>
    private static readonly int SizeMaxNum = 6;

    private bool isNeedSave_ = false;

    /// <summary>
    /// Static, so every instance shares it and the static GetWaveDataList refills it; SaveLayout
    /// treats an empty list as nothing loaded.
    /// </summary>
    private static List<EnemyGroupMasterData> enemyGroups_ = new List<EnemyGroupMasterData>();

    // Use this for initialization
    private void Start()
    {
        // ウェーブ変更
        enemyGroupNo_.OnEndEditAsObservable().Select(_ => enemyGroupNo_.text).DistinctUntilChanged().Subscribe(str =>
        {
            // A non-numeric entry is ignored; DistinctUntilChanged skips reloading when
            // the text did not change.
            int groupNo;
            if (int.TryParse(str, out groupNo))
            {
                SetWaveData(groupNo, false);
            }
        });

        // キー入力待ち
        this.UpdateDistinctUntilChanged(_ => enemyGroupNo_.isFocused).Where(b => b).Subscribe(_ =>
        {
            int outValue = 0;
            if (int.TryParse(enemyGroupNo_.text, out outValue))
            {
                var enemyGroups = EnemyGroupMasterData.LoadAll(outValue).OrderBy(g => g.waveNo_);
            }
        });

        // チュートリアル用
        this.transform.GetChildComponent<Button>("TutorialButton").onClick.AddListener(() =>
        {
            // Loads a fixed group number; SetWaveData switches to the tutorial party when
            // IsTutorial accepts that number.
            SetWaveData(99990100, false);
        });
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int enemyGroupNo)
    {
        successedMarkTexture_ = ResourceLoader.Load<Texture2D>("Debug/Battle/EditorStartUp/check", ResourceLoader.DataFolder.Root);
        failedMarkTexture_ = ResourceLoader.Load<Texture2D>("Debug/Battle/EditorStartUp/failed", ResourceLoader.DataFolder.Root);

        enemyLayout_.Initialize();

        enemyGroups_.Clear();
        SetWaveData(enemyGroupNo, true);
        layout_.transform.Find("WaveSettingPlate").gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads every group entry for the number, sorted by waveNo_ so index 0 is the first wave, and
    /// rebuilds the static enemyGroups_ along the way.
    /// </summary>
    public static List<BattleWaveData> GetWaveDataList(int enemyGroupNo)
    {
        var waveDataList = new List<BattleWaveData>();

        enemyGroups_.Clear();
        foreach (var group in EnemyGroupMasterData.LoadAll(enemyGroupNo).OrderBy(g => g.waveNo_))
        {
            var waveData = new BattleWaveData(group);
            waveDataList.Add(waveData);
            enemyGroups_.Add(group);
        }

        return waveDataList;
    }

    /// <summary>
    /// Order matters here: pending flags are handled and the layout is closed before the plates are
    /// destroyed, and WaveDataList is replaced only after that.
    /// </summary>
    public void SetWaveData(int enemyGroupNo, bool isInit)
    {
        // 敵配置情報更新があれば保存しておく
        SaveLayout();

        // 敵配置表示をOFFにする
        DisActiveEnemyLayout();

        // プレートの削除
        for (int i = 0; i < wavePlateList_.Count; i++)
        {
            Destroy(wavePlateList_[i]);
        }
        wavePlateList_.Clear();

        // The field text is rewritten from the number and parsed back, so the tutorial check sees
        // the same value that gets loaded.
        enemyGroupNo_.text = enemyGroupNo.ToString();

        // チュートリアル用
        var value = enemyGroupNo_.text.ParseOrDefault(0);
        if (EnemyGroupMasterData.IsTutorial(value))
        {
            var p = BattleStartUpPartySetting.Instance;
            if (p != null)
            {
                p.SetTutorialParty();
            }
        }

        // Plates are added in list order, so plate index, wave index and WaveDataList index match.
        WaveDataList = GetWaveDataList(enemyGroupNo);
        for (int i = 0; i < WaveDataList.Count; i++)
        {
            AddWavePlate(i, isInit);
        }
    }

    /// <summary>
    /// Clones a plate, labels it with a one-based wave number (index 0 shows "Wave1"), fills its id
    /// fields and hooks up its placement toggle.
    /// </summary>
    private void AddWavePlate(int waveNo, bool isInit)
    {
        var clone = Instantiate(waveSettingPlatePrefab_);
        clone.SetActive(true);
        clone.transform.SetParent(layout_.transform, false);
        wavePlateList_.Add(clone);

        var waveNoObj = clone.transform.Find("WaveNo").GetComponent<Text>();
        waveNoObj.text = "Wave" + (waveNo + 1);

        // 初回のみ設定
        if (isInit)
        {
            // インプット一覧取得
            InputField[] inputFields = clone.GetComponentsInChildren<InputField>();
            foreach (var field in inputFields)
            {
                // 敵名入力待ち
                InputField temp = field;
                clone.UpdateAsObservable().Select(_ => temp.isFocused).DistinctUntilChanged().Where(x => x).Subscribe(_ =>
                {
                    AragamiMasterData masterData = AragamiMasterData.Load(temp.text);
                    if (masterData != null)
                    {
                    }
                });
            }
        }

        // 敵配置情報更新
        SetEnemyGroup(waveNo);

        Toggle checkPlacement = clone.transform.Find("CheckPlacementMode").GetComponent<Toggle>();

        // 配置チェック
        SetEnemyPlacementCheck(checkPlacement, waveNo);
    }

    /// <summary>
    /// Refreshes the four size sections of a plate; if the layout view is open, it is rebuilt from
    /// this wave's data.
    /// </summary>
    public void SetEnemyGroup(int waveNo)
    {
        // サイズ別のレイアウトを取得して位置補正
        SetEnemyInputLayout(EnemySize.S, waveNo);
        SetEnemyInputLayout(EnemySize.M, waveNo);
        SetEnemyInputLayout(EnemySize.L, waveNo);
        SetEnemyInputLayout(EnemySize.LL, waveNo);

        if (enemyLayout_.IsActive())
        {
            SaveLayout();
            enemyLayout_.OnActive(WaveDataList[waveNo]);
        }
    }

    private void SetEnemyInputLayout(EnemySize size, int waveNo)
    {
        // The section path uses the enum name, for example EnemyLayout/M/Layout.
        Transform layout = wavePlateList_[waveNo].transform.Find(string.Format("EnemyLayout/{0}/Layout", size.ToString()));
        List<BattleAragamiData> enemyDataList =
            WaveDataList[waveNo].EnemyDataList.Where(enemy => size == enemy.AragamiData.Size).ToList();

        int num = enemyDataList.Count;

        for (int index = 0; index < SizeMaxNum; index++)
        {
            // Example: with two M-size enemies, fields 1 and 2 of the M section are shown and
            // fields 3 to 6 are hidden.
            bool isActive = index < num;
            Transform transform = layout.Find("IdInputField" + (index + 1));
            transform.gameObject.SetActive(isActive);
            if (isActive)
            {
                InputField inputField = transform.GetComponent<InputField>();
                inputField.onEndEdit.AddListener(_ => { SetEnemyName(inputField, size, waveNo); });
                inputField.text = string.Format("{0:00000}", enemyDataList[index].AragamiData.masterData_.id_);

                Image enemyResultImage = transform.transform.Find("Result").GetComponent<Image>();
                enemyResultImage.sprite = successedMarkTexture_.CreateSprite();

                Text enemyOrderText = transform.transform.Find("Order").GetComponent<Text>();
                // GetDataNo later reads this label back as the enemy's index in EnemyDataList.
                enemyOrderText.text = enemyDataList[index].AlignmentOrder.ToString();
            }
        }
    }

    public void SetEnemyPlacementCheck(Toggle enemyPlacementCheck, int waveNo)
    {
        // Turning a toggle on first turns off the toggle of the wave already in placement mode.
        // That fires the other toggle's handler, which clears the flags and sets
        // placementModeWaveNo_ to -1, so the new wave number is stored only after OnActive.
        enemyPlacementCheck.onValueChanged.AddListener((value) =>
        {
            if (value)
            {
                if (placementModeWaveNo_ >= 0)
                {
                    Toggle beforeToggle = wavePlateList_[placementModeWaveNo_].transform.Find("CheckPlacementMode").GetComponent<Toggle>();
                    beforeToggle.isOn = false;
                }

                enemyLayout_.OnActive(WaveDataList[waveNo]);
                placementModeWaveNo_ = waveNo;
            }
            else
            {
                // 敵配置を保存
                SaveLayout();

                DisActiveEnemyLayout();
            }
        });
    }

    /// <summary>
    /// Handles an edited id. The target index comes from the field's Order label, not from the
    /// field's position on the plate.
    /// </summary>
    public void SetEnemyName(InputField inputField, EnemySize size, int waveNo)
    {
        int index = GetDataNo(inputField.transform);

        // 入力された敵の名前
        string aragamiId = inputField.text;

        // 配置モード中であればデータの座標を更新してラベルを戻す
        bool isLayout = enemyLayout_.IsActive() && placementModeWaveNo_ == waveNo;
        if (isLayout)
        {
            // Positions are pulled from the layout first because OnActive below rebuilds it from
            // the wave data, and an unsaved drag would otherwise be lost.
            enemyLayout_.UpdateEnemyPos(WaveDataList[waveNo]);
        }

        // 入力フィールドの座標、削除までの一連の操作に対応するためEnemyObjectDataにて座標を保持しておく
        List<BattleAragamiData> enemyDataList = WaveDataList[waveNo].EnemyDataList;
        Vector2 pos = Vector2.zero;
        if (enemyDataList[index] != null)
        {
            if (enemyDataList[index].AragamiData.AragamiId == aragamiId)
            {
                // Entering the id that is already in the slot changes nothing.
                return;
            }
            // The replacement takes over the old entry's position, so a swapped enemy appears
            // where the previous one stood.
            pos = enemyDataList[index].Pos;
        }

        BattleAragamiData enemy = BattleWaveData.GetEnemyData(aragamiId, 0, index, pos);

        Image enemyResultImage = inputField.transform.Find("Result").GetComponent<Image>();

        // 存在しないguardianId入力が入っていた場合はenemyがnullになるので失敗マークを表示
        if (enemy == null)
        {
            // The slot keeps its previous enemy; only the mark changes.
            enemyResultImage.sprite = failedMarkTexture_.CreateSprite();
            return;
        }

        // 成功マーク表示
        enemyResultImage.sprite = successedMarkTexture_.CreateSprite();

        // ガディアンを追加
        enemyDataList[index] = enemy;

        if (isLayout)
        {
            enemyLayout_.OnActive(WaveDataList[waveNo]);
        }

        isNeedSave_ = true;
    }

    /// <summary>
    /// Reads the list index from the field's Order label; int.Parse throws if that text is not an
    /// integer.
    /// </summary>
    private static int GetDataNo(Transform inputField)
    {
        Text orderText = inputField.Find("Order").GetComponent<Text>();
        return int.Parse(orderText.text);
    }

    /// <summary>
    /// Hides the layout and records that no wave is in placement mode.
    /// </summary>
    private void DisActiveEnemyLayout()
    {
        enemyLayout_.DisActive();
        placementModeWaveNo_ = -1;
    }

    /// <summary>
    /// Returns early when no group is loaded or when neither this panel nor the layout has a
    /// pending change; otherwise it clears both flags.
    /// </summary>
    public void SaveLayout()
    {
        if (enemyGroups_.Count <= 0)
        {
            return;
        }

        if (!isNeedSave_ && !enemyLayout_.IsNeedSave)
        {
            return;
        }

        isNeedSave_ = false;
        enemyLayout_.IsNeedSave = false;
    }
}
