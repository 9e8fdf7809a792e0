/*
 * The map screen's top header. Initialize must run first: it fills in the quest name and makes the
 * quest plate clickable. It also creates the compass from the "Walk" child and the status bar, and
 * wires the ability button. Update forwards each frame to the compass and status bar, and skips
 * them until they exist. Start subscribes per-frame streams that push relocation availability, the
 * current clear mission name, Zenny and the move meter into the UI, mostly only on change. The
 * relocate button opens a yes/no dialog through a coroutine, and isExecReload_ allows only one
 * dialog at a time.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class MapHeader : MonoBehaviour {
  private MapCompass compass_;
  private StatusBar statusBar_;

  private CachedTransformFinder cachedQuestPlate_ = new CachedTransformFinder("Info/Quest");
  private CachedComponentFinder<TextMeshProUGUI> cachedQuestName_ = new CachedComponentFinder<TextMeshProUGUI>("Info/Quest/PlateQuestName/TextQuestName");
  private CachedComponentFinder<TextMeshProUGUI> cachedAchieve_ = new CachedComponentFinder<TextMeshProUGUI>("Info/Quest/PlateAchieve/TextAchieve");
  private CachedComponentFinder<TextMeshProUGUI> cachedZenny_ = new CachedComponentFinder<TextMeshProUGUI>("Info/GetThings/Zenny/TextVal");
  private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
  private CachedComponentFinder<Button> cachedAbilityButton_ = new CachedComponentFinder<Button>("MapAbility/BtnMapAbility");
  private CachedComponentFinder<Button> cachedRelocateButton_ = new CachedComponentFinder<Button>("Relocation/BtnRelocation");
  private CachedComponentFinder<Animator> cachedRelocateAnim_ = new CachedComponentFinder<Animator>("Relocation");
  private CachedComponentFinder<Transform> cachedStatusBarTransform_ = new CachedComponentFinder<Transform>("PosStatusBar");
  private CachedComponentFinder<MapHeaderEventPoint> cachedEpHeader_ = new CachedComponentFinder<MapHeaderEventPoint>("EventPoint");

  private Transform CachedQuestPlate { get { return cachedQuestPlate_.I(transform); } }
  private TextMeshProUGUI CachedQuestName { get { return cachedQuestName_.GetComponent(transform); } }
  private TextMeshProUGUI CachedAchieve { get { return cachedAchieve_.GetComponent(transform); } }
  private TextMeshProUGUI CachedZenny { get { return cachedZenny_.GetComponent(transform); } }
  private Animator CachedAnimator { get { return cachedAnimator_.GetComponent(transform); } }
  private Button CachedAbilityBtn { get { return cachedAbilityButton_.GetComponent(transform); } }
  private Button CachedRelocateBtn { get { return cachedRelocateButton_.GetComponent(transform); } }
  private Animator CachedRelocateAnim { get { return cachedRelocateAnim_.GetComponent(transform); } }
  private Transform StatusBarTransform { get { return cachedStatusBarTransform_.GetComponent(transform); } }

  private QuestGameData GameData { get { return MapBody.GetGameData(); } }
  private MapHeaderEventPoint EventPointHeader { get { return cachedEpHeader_.GetOrAddComponent(transform); } }

  public void Initialize() {
    CachedQuestName.text = GameData.QuestData.Name;

    // The quest plate gets a Button, added if missing, with no visual transition. A tap closes the
    // character detail window and opens the mission menu only while the map is movable.
    Std.ChainDo(CachedQuestPlate.GetOrAddComponent<Button>(), (Button b) => {
      b.transition = Selectable.Transition.None;
    }).onClick.AddListener(() => {
      if(SingletonBehaviour<MapCharacterStatusMenu>.IsValid)
        SingletonBehaviour<MapCharacterStatusMenu>.Instance.CharacterDetailWindow.SetInvalid();

      if(MapBody.IsMovable)
        MapMissionMenu.ShowMissionMenuOrSkip();
    });

    compass_ = new MapCompass(transform.Find("Walk"));
    statusBar_ = new StatusBar();
    statusBar_.Initialize(StatusBarTransform, this);
    // Clears the reload guard so a fresh header accepts the relocate button.
    isExecReload_ = false;
    SetupAbilityButton();
  }

  private void SetupAbilityButton() {
    CachedAbilityBtn.onClick.RemoveAllListeners();
    CachedAbilityBtn.onClick.AddListener(() =>
    {
      if (SingletonBehaviour<MapCharacterStatusMenu>.IsValid)
        SingletonBehaviour<MapCharacterStatusMenu>.Instance.CharacterDetailWindow.SetInvalid();

      MapAbilityMenu.OpenAbilityWindowOrSkip(MapAbilityFilterType.FieldWork);
    });
    
    // Re-evaluated every frame: the button is usable only while the map field is updatable and a
    // FieldWork ability exists.
    this.UpdateAsObservable()
      .Select(_ => MapBody.MapFieldUpdatable)
      .Subscribe(e =>
      {
        CachedAbilityBtn.interactable = e && MapAbilityFilter.HasAbility(GameData, MapAbilityFilterType.FieldWork);
      });
    
    SingletonBehaviour<MapHud>.Instance.OnCloseYaorozuDetailAsObservable()
      .Subscribe(_ =>
      {
        // Closing the detail view sets interactable without the updatable check. The per-frame
        // subscription above sets it again on its next run.
        CachedAbilityBtn.interactable = MapAbilityFilter.HasAbility(GameData, MapAbilityFilterType.FieldWork);
      });
  }

  public IEnumerator Show() {
    // Plays "In" only when not already showing or entering, and yields until the animator finishes
    // it.
    if(!CachedAnimator.IsState("Show") && !CachedAnimator.IsState("In"))
      yield return CachedAnimator.PlayUpdate("In");
  }

  public IEnumerator Hide() {
    if(!CachedAnimator.IsState("Hide") && !CachedAnimator.IsState("Out"))
      yield return CachedAnimator.PlayUpdate("Out");
  }

  private void Update() {
    if(compass_ != null) { compass_.Update(); }
    if(statusBar_ != null) { statusBar_.Update(); }
  }
  
  private void Start() {
    // DistinctUntilChanged fires the In/Out trigger and the interactable change only when
    // relocatability flips, not every frame.
    this.UpdateAsObservable()
      .Select(_ => IsRelocatable())
      .DistinctUntilChanged()
      .Subscribe(e => { CachedRelocateAnim.SetTrigger(e ? "In" : "Out");
                        CachedRelocateBtn.interactable = e;
    });
    
    CachedRelocateBtn.onClick.AddListener(() => Reload());
    
    this.UpdateAsObservable()
      .Select(_ => MapBody.GetGameData().N((QuestGameData g) => g.Missions.CurrentClearMission))
      .DistinctUntilChanged()
      .Subscribe((MissionData m) => {
        // With no current clear mission the achievement text is emptied rather than left stale.
        if(m != null)
          CachedAchieve.text = m.Name;
        else
          CachedAchieve.text = String.Empty;
      });

    // Event point notifications are wired only if the manager exists when Start runs.
    if (SingletonBehaviour<EventPointManage>.IsValid)
    {
      SingletonBehaviour<EventPointManage>.Instance.OnGetEventPointAsObservable()
        .Subscribe(ep =>
        {
          EventPointHeader.Show(ep);
        });
    }

    // Changes are skipped while no game data is loaded; the value read is Zenny, not the
    // DisplayZenny used by MapActionHeader.
    this.UpdateAsObservable()
      .Where(_ => GameData != null)
      .Select(_ => LoadUserData.Player.Zenny)
      .DistinctUntilChanged()
      .Subscribe(zenny => {
        CachedZenny.text = zenny.ToString();
      });

    this.UpdateAsObservable()
      .Where(_ => GameData != null && compass_ != null)
      .Select(_ => Mathf.Min(9999, Mathf.FloorToInt(GameData.MoveMeter)))  // 現状 10000 以上は表示する場所が無いので。
      .DistinctUntilChanged()
      .Subscribe(meter => {
        compass_.MoveMeter = meter;
    });
  }

  private void OnEnable() {
    if(statusBar_ != null) { statusBar_.OnEnable(); }
  }

  /// <summary>
  /// Returns false if the field or body is unavailable, animating, not movable, acting, or without
  /// cache data. Otherwise the player must be farther than the squared threshold from the play
  /// region centre, and more than RelocatableSeconds must have passed since the region was last set
  /// up.
  /// </summary>
  public static bool IsRelocatable() {
    if(MapField.Available == false || 
       MapBody.Available == false || MapBody.UnderAnimation ||
       MapBody.IsMovable == false || MapActionExecuter.UnderActing) return false;
    
    var currentLocation = MapField.GetLastLocation();
    var cachedData = MapBody.GetCacheData();
    if(cachedData == null) return false;
    var elapsedSec = (DateTime.Now - cachedData.PrevMapRegionSetUpTime).TotalSeconds;
    // Squared distance is compared with the squared threshold, so no square root is needed.
    var sqrDelta = SingletonBehaviour<MapField>.Instance.PlayRegion.Center.DistanceToLocation(currentLocation).sqrMagnitude;

    var canRelocate = (sqrDelta > MapBody.Parameter.SqrRelocatableMeter && elapsedSec > MapBody.Parameter.RelocatableSeconds);
    return canRelocate;
  }

  private bool isExecReload_;

  private void Reload()
  {
    if (SingletonBehaviour<MapCharacterStatusMenu>.IsValid)
      SingletonBehaviour<MapCharacterStatusMenu>.Instance.CharacterDetailWindow.SetInvalid();

    // Rapid taps start at most one dialog; the coroutine clears the flag when it finishes.
    if (!isExecReload_)
    {
      isExecReload_ = true;

      StartCoroutine(ReloadCoroutine());
    }
  }

  private IEnumerator ReloadCoroutine()
  {
    isExecReload_ = true;
    // Stays 0 unless the dialog reports another index, so only an explicit index 1 relocates.
    var selectIndex = 0;
    yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(
      "MapRelocationDiagTitle".ToMixed(),
      "MapRelocationDiagMsg".ToMixed(),
       resIndex => selectIndex = resIndex
      );
    
    // select yes
    if (selectIndex == 1)
      SingletonBehaviour<MapBody>.Instance.RelocateMap();
    
    isExecReload_ = false;
  }

}
