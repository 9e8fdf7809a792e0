using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// One game client's multiplayer classes on the engine stand-in, driven by a test inside its own
/// load context (IsolatedClient, type "MultiClient").
/// </summary>
public class MultiClient
{
    private static readonly GoogleMapAPIv2.Location Here = new GoogleMapAPIv2.Location(35.6909, 139.7003);

    private readonly MenuMunComponent mun_;

    public MultiClient(int port)
    {
        System.Environment.SetEnvironmentVariable("GAME_ROOM_SERVER_PORT", port.ToString());
        mun_ = new GameObject("mun").AddComponent<MenuMunComponent>();
    }

    public void Step() { EngineLoop.Step(); }

    /// <summary>Runs the game's start and download of the asset bundles from the asset host at vulcanUrl.</summary>
    public void LoadData(string vulcanUrl)
    {
        AssetHostFixture.Run(AssetBundleManager.PreLoad());
        AssetHostFixture.Download(vulcanUrl);
    }

    public string Result { get { return mun_.LatestResultId.ToString(); } }

    private string name_;

    public void JoinLobby(string playerName)
    {
        name_ = playerName;
        mun_.JoinLobby(playerName);
    }

    /// <summary>
    /// Creates the player's account on the game's web server as the title does, and starts quest 1001 there as the multi
    /// sally's quest start does.
    /// </summary>
    public void SignUp(string gameUrl, string accountUrl)
    {
        CreateAccount(gameUrl, accountUrl);
        AssetHostFixture.Run(new QuestWebOperator<Web.ResponseMultiQuestStart>(new Web.RequestMultiQuestStart { quest_id = 1001, yaorozu_party_id = 1 }));
    }

    public void CreateRoom(int questId) { mun_.CreateRoom(null, MenuMunComponent.CreateRoomSettings(Here, questId)); }

    /// <summary>The lobby's room list as the menu keeps it, refreshed first.</summary>
    public string[] RoomNames()
    {
        mun_.SetRoomList();
        return mun_.RoomList.Select(r => r.name).ToArray();
    }

    public void JoinRoom(string roomName) { mun_.JoinRoom(MenuMunComponent.CreateKeyValueFilter(Here, roomName)); }

    public string HostName { get { return mun_.HostData == null ? null : mun_.HostData.name; } }

    public string[] GuestNames { get { return mun_.GuestList.Select(p => p.name).ToArray(); } }

    private MapMultiOperator operator_;

    /// <summary>
    /// Sets up the player as the save download does, then puts up the map with its multi controller and runs its
    /// Initialize as the quest start (MapBody) does, as quest player playerId with a party of one.
    /// </summary>
    public void StartMap(int playerId)
    {
        SetUpPlayer(playerId);
        GameObject map = new GameObject("map");
        map.AddComponent<MapBody>();
        MapMultiController controller = new GameObject("MultiController").AddComponent<MapMultiController>();
        controller.transform.SetParent(map.transform, false);
        EngineLoop.Step(); // the controller's Start runs before the quest start calls Initialize
        controller.StartCoroutine(controller.Initialize(playerId, new[] { new QuestCharacterData(LoadUserData.User.YaorozuList.GetItemOrDefault(10001).Data) }));
        operator_ = controller.GetComponentInChildren<MapMultiOperator>();
    }

    /// <summary>Creates the player's account on the game's web server as the title does.</summary>
    public void CreateAccount(string gameUrl, string accountUrl)
    {
        WebParam.Get().gameServerBaseURL_ = gameUrl;
        WebParam.Get().bralavexBaseURL_ = accountUrl;
        Salient.Web.WebOperator.SetDefault();
        TitleFlowTests.CreateAccount(name_);
    }

    /// <summary>The player's guest id on the web server.</summary>
    public string GuestId { get { return Singleton<UserIdentifier.Body>.Instance.guestId_; } }

    /// <summary>
    /// Loads the player's save and starts the multi quest on a freshly loaded map as the multi sally does
    /// (MenuSallyStart), as quest player playerId with party 1, in the network room the lobby joined.
    /// </summary>
    public void StartQuest(int questId, int playerId)
    {
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        GpsDevice.SetFix((float)Here.latitude_, (float)Here.longitude_, 5f);
        QuestFlowTests.LoadMap();
        QuestFlowTests.ScenarioSceneContent();
        MessageWindowContent();
        QuestStartData sally = QuestFlowTests.Sally(questId);
        MapBodyStarter.Start(new QuestStartDataFromMultiSally(sally.QuestData.MasterData, sally.PartyList, 1, sally.Helper, "room", playerId), r => QuestResult = r.Result.ToString());
    }

    private const string InOutAnimator = ",{\"type\":\"UnityEngine.Animator\",\"fields\":{\"controller_\":{\"defaultState_\":\"Hide\",\"transitions_\":[{\"from\":\"\",\"trigger\":\"In\",\"to\":\"In\"},{\"from\":\"In\",\"trigger\":\"\",\"to\":\"Show\"},{\"from\":\"\",\"trigger\":\"Out\",\"to\":\"Out\"},{\"from\":\"Out\",\"trigger\":\"\",\"to\":\"Hide\"}]}}}";
    private const string Label = ",{\"type\":\"TMPro.TextMeshProUGUI\"}";

    /// <summary>An object of the asset format with a rect transform, the components and the children.</summary>
    private static string Node(string components, string children = "")
    {
        return "{\"type\":\"UnityEngine.GameObject\",\"components\":[{\"type\":\"UnityEngine.RectTransform\"}" + components + "],\"children\":{" + children + "}}";
    }

    /// <summary>
    /// Replaces the parts of the scenario scene's message window that QuestFlowTests stands in for (the scene is not
    /// shipped; its choices have no texts, shown states or quiz marks' places): the message with its name, arrow and
    /// plates, two word choices and four text choices with their quiz marks' places.
    /// </summary>
    private static void MessageWindowContent()
    {
        string choices = "";
        for (int i = 0; i < 4; i++)
        {
            choices += (i > 0 ? "," : "") + "\"Choice" + i + "\":" + Node(",{\"type\":\"ExButton\"}" + Label, "\"BtnChoiceLong\":" + Node("", "\"PosMultiQuizParts\":" + Node("")));
        }
        string parts = "\"PosMapMessageWindow\":" + Node("", "\"MessageWindow\":" + Node(InOutAnimator,
            "\"TextMessageWindow\":" + Node(Label) + ",\"Name\":" + Node("", "\"TextName\":" + Node(Label) + ",\"Disable\":" + Node("")) +
            ",\"ScenarioArrow\":" + Node(InOutAnimator) + ",\"Plate\":" + Node("", "\"Disable\":" + Node(""))))
            + ",\"ChoiceGroup\":" + Node("", "\"LayoutChoiceShort\":" + Node(InOutAnimator, "\"Choice0\":" + Node(",{\"type\":\"ExButton\"}" + Label) + ",\"Choice1\":" + Node(",{\"type\":\"ExButton\"}" + Label)) +
            ",\"LayoutChoiceLong\":" + Node(InOutAnimator, choices));
        GameObject content = (GameObject)AssetFormat.Create(System.Text.Json.JsonDocument.Parse(Node("", parts)).RootElement, "MapMessageWindow");
        Transform window = GameObject.Find("ScenarioObjects").transform.Find("MapMessageWindow");
        foreach (Transform part in window.Cast<Transform>().ToArray())
        {
            Object.DestroyImmediate(part.gameObject);
        }
        foreach (Transform part in content.transform.Cast<Transform>().ToArray())
        {
            GameObject placed = Object.Instantiate(part.gameObject, window, false);
            placed.name = part.name;
        }
    }

    public string QuestResult { get; private set; }


    /// <summary>Whether the player may move on the map; the quest start's caution and mission window are closed as the player does.</summary>
    public bool Movable
    {
        get
        {
            GameObject caution = GameObject.Find("MapCaution");
            if (caution != null && caution.GetComponent<Animator>().IsState("Show"))
            {
                caution.transform.Find("BtnOk").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }
            Transform mission = QuestFlowTests.MissionWindow();
            if (mission != null && mission.GetComponent<Animator>().IsState("Show"))
            {
                mission.Find("FooterSpace/Btn").GetComponent<ExButton>().onClick.Invoke();
            }
            return MapBody.IsMovable;
        }
    }

    private MapAction action_;

    /// <summary>The player taps the quest's point of the id, as a tap on the map does.</summary>
    public void TapPoint(int id)
    {
        action_ = ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.id_ == id).ActionData;
        MapActionExecuter.PlayActionOrSkip(action_);
    }

    /// <summary>Whether a map action is running.</summary>
    public bool Acting { get { return MapActionExecuter.UnderActing; } }

    /// <summary>Whether the tapped point is solved.</summary>
    public bool PointSolved { get { return action_.IsClear; } }

    private bool supplied_;

    /// <summary>
    /// One frame of the player at the multi treasure box's window: the player gives zenny once with the supply button
    /// of the index and the confirm dialog's yes, and, if the player opens it, opens the box once its button shows;
    /// else taps the screen.
    /// </summary>
    public void PlayTreasureBox(int supplyIndex, bool opens)
    {
        TopDialog dialog = Object.FindObjectsOfType<TopDialog>().FirstOrDefault(d => d.IsUse);
        Transform window = MapActionHud.Instance.transform.Find("TreasureBox/ActionPointWindowTreasureBox");
        Transform supply = window.Find("PosMultiOpen/MultiOpenSupply/Consume/Select").GetChild(supplyIndex);
        Transform open = window.Find("TargetBtnSpace/TargetCircleButton");
        if (dialog != null)
        {
            Press(dialog.transform.Find("FooterSpace/BtnSpace/LayoutItem/BtnApply"));
        }
        else if (!supplied_ && window.GetComponent<Animator>().IsState("Show") && supply.gameObject.activeInHierarchy)
        {
            supplied_ = Press(supply);
        }
        else if (!(opens && Press(open)) && Time.frameCount % 2 == 0)
        {
            Input.Tap();
        }
    }

    /// <summary>
    /// One frame of the player at a multi point with a standby room: the player applies once the room's button takes a
    /// press; else taps the screen.
    /// </summary>
    public void PlayStandbyRoom()
    {
        Transform room = MapActionHud.Instance.transform.Find("StandbyRoom").GetChild(0);
        bool applied = room.gameObject.activeInHierarchy && room.GetComponent<Animator>().IsState("Show") && Press(room.Find("ContentSpace/BtnApply"));
        if (!applied && !Choose("LayoutChoiceLong") && !Choose("LayoutChoiceShort") && Time.frameCount % 2 == 0)
        {
            Input.Tap();
        }
    }

    /// <summary>The players' marks that the quiz result put on the message window's text choice of the index.</summary>
    public string[] QuizMarks(int choice)
    {
        Transform marks = GameObject.Find("ScenarioObjects").transform.Find("MapMessageWindow/ChoiceGroup/LayoutChoiceLong").GetChild(choice).Find("BtnChoiceLong/PosMultiQuizParts/MultiQuizParts");
        return marks.Cast<Transform>().Where(m => m.gameObject.activeSelf).Select(m => m.name + (m.Find("Mine").gameObject.activeSelf ? "(mine)" : "")).ToArray();
    }

    /// <summary>Presses the first choice of the message window's choices when they show.</summary>
    private static bool Choose(string choices)
    {
        Transform layout = GameObject.Find("ScenarioObjects").transform.Find("MapMessageWindow/ChoiceGroup/" + choices);
        return layout.gameObject.activeInHierarchy && layout.GetComponent<Animator>().IsState("Show") && Press(layout.GetChild(0).GetComponentInChildren<ExButton>().transform);
    }

    /// <summary>Presses the button when it shows and takes a press.</summary>
    private static bool Press(Transform button)
    {
        UnityEngine.UI.Button target = button.GetComponent<UnityEngine.UI.Button>();
        if (!button.gameObject.activeInHierarchy || !target.enabled || !target.interactable) { return false; }
        target.onClick.Invoke();
        return true;
    }

    /// <summary>Sets up the player as the save download does.</summary>
    private void SetUpPlayer(int playerId)
    {
        Singleton<LoadUserData>.Instance.SetUp(new Web.ResponseSaveDataDownload
        {
            player_info = new Web.ResponseSaveDataDownload.PlayerInfo { unique_id = 1000UL + (ulong)playerId, nickname = name_ },
            yaorozu = new[] { new Web.ResponseSaveDataDownload.Yaorozu { id = 10001, level = 1 } },
        });
    }

    /// <summary>Puts up the chat log as DontDestroyObjects.CreateMultiChatLogs does, before the map starts.</summary>
    public void OpenChat() { new GameObject("TopCanvas").AddComponent<MultiChatLogs>().Initialize(); }

    private static Transform ChatDialog { get { return GameObject.Find("TopCanvas").transform.Find("ChatRoot/ChatDialog"); } }

    /// <summary>Types a line into the chat dialog and presses its send button.</summary>
    public void SendChat(string line)
    {
        ChatDialog.Find("InputField").GetComponent<TMPro.TMP_InputField>().text = line;
        ChatDialog.Find("BtnApply").GetComponent<ExButton>().onClick.Invoke();
    }

    /// <summary>The chat log's balloons, as "player name: line".</summary>
    public string[] ChatLines
    {
        get
        {
            return ChatDialog.Find("Scroll View/Viewport/Layout").Cast<Transform>().Select(b =>
                b.Find("IconName/Layout/PosMapPlayerName/PlayerNameColor").GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text + ": " +
                b.Find("TextLayout/Text").GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();
        }
    }

    public void SendRegion(double latitude, double longitude) { operator_.SendRegion(new GoogleMapAPIv2.Location(latitude, longitude)); }

    /// <summary>The region centres received from the other players.</summary>
    public string[] Regions { get { return MapBody.GetMultiController().Storage.MapRegion.Contents.Select(l => l.latitude_ + "," + l.longitude_).ToArray(); } }

    /// <summary>The quest player ids whose player data the map holds.</summary>
    public int[] MapPlayers { get { return MapBody.GetMultiController().Players.Keys.OrderBy(k => k).ToArray(); } }

    private BattleMultiController battle_;

    /// <summary>
    /// Joins the standby room of an action point through the host, as MapActionStandbyRoom does; the answer lands in
    /// StandbyResult.
    /// </summary>
    public void JoinStandbyRoom(int apId)
    {
        MapMultiController controller = MapBody.GetMultiController();
        controller.StartCoroutine(controller.SendJoinStandbyRoom(apId, 0, r => StandbyResult = r.ToString()));
    }

    public string StandbyResult { get; private set; }

    /// <summary>Locks the action point for this player, as a map action's start does.</summary>
    public void Lock(int apId) { MapBody.GetMultiController().SendLockApLocalVariableUniqId(apId); }

    /// <summary>The players of the action point's standby room, as the map battle's room refer sees them.</summary>
    public int[] StandbyPlayers(int apId) { return new MapStandbyRoomRefer(MapBody.GetMultiController().PlayerId, apId).GetPlayerIds().ToArray(); }

    /// <summary>
    /// Starts the map battle of the action point's standby room as MapBattle.OnMultiBattle builds it, with the battle
    /// operator holder kept over scene loads as the battle tester adds it, in the battle scene loaded additively and
    /// started as BattleBodyStarter starts it, up to the allies' first phase; then the battle plays in auto mode on
    /// frames of 1/10 s.
    /// </summary>
    public void PlayMultiBattle(int apId)
    {
        BattleRunTests.FadeScene();
        BattleGameData data = new BattleGameDataFromMultiQuest(QuestMasterData.Load(1001), 1, 1, 1, 1, MapBattle.DefaultContinuable, MapField.GetMapOperator(), new BattleStandbyRoomRefer(MapBody.GetMultiController().PlayerId, apId, null), null);
        data.OnStartPhaseAsObservable().Where(p => p.phase_ == BattleInfo.Phase.TurnStart).Subscribe(_ => TurnStartEnemyHps = Battle.GetRuler().TurnNo + ":" + string.Join(",", Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Select(e => e.Hp)));
        BattleRunTests.Start(data, BattleRunTests.Party(20), r => BattleResult = r.GameResult.ToString(), "", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        battle_ = Battle.GetMultiController();
        BattleRunTests.SwitchAutoOn();
        Application.targetFrameRate = 10;
    }

    /// <summary>The battle's result once it has ended.</summary>
    public string BattleResult { get; private set; }

    /// <summary>Closes the win's result dialog with its OK button once it takes a tap, as the player does.</summary>
    public void CloseResultDialog()
    {
        Transform ok = Battle.Instance.N(b => b.DialogManager.transform.Find("Result/Basic/BattleResult/BtnHorizontalLayout/BtnLayoutItem01/Btn"));
        if (ok != null && ok.GetComponent<UnityEngine.UI.Button>().interactable)
        {
            ok.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }
    }

    /// <summary>The enemies' hp at the start of the battle's latest turn, as "turn:hp,...".</summary>
    public string TurnStartEnemyHps { get; private set; }

    /// <summary>The enemies' max hp.</summary>
    public int EnemyMaxHp { get { return Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Sum(e => e.MaxHp); } }

    /// <summary>The numbers that the battle's hit texts have shown.</summary>
    public string[] HitTexts { get { return Object.FindObjectOfType<BattleHitText>().transform.Find("HitTexts").GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text).ToArray(); } }

    /// <summary>The damage to the enemies in the turn data received.</summary>
    public int DamageReceived { get { return Storage.TurnData.Contents.Sum(t => t.Value.data_.enemies_.Sum(e => e.damage_)); } }

    private BattleMultiRpcRecieveData Storage { get { return SingletonBehaviour<BattleMultiOperatorHolder>.Instance.GetStorage(battle_.RoomId); } }
}
