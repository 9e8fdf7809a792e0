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

    /// <summary>Creates the player's account on the game's web server as the title does.</summary>
    private void CreateAccount(string gameUrl, string accountUrl)
    {
        WebParam.Get().gameServerBaseURL_ = gameUrl;
        WebParam.Get().bralavexBaseURL_ = accountUrl;
        Salient.Web.WebOperator.SetDefault();
        TitleFlowTests.CreateAccount(name_);
    }

    /// <summary>The player's guest id on the web server.</summary>
    public string GuestId { get { return Singleton<UserIdentifier.Body>.Instance.guestId_; } }

    /// <summary>
    /// Signs the player up as the title does and, with the game's own requests, draws ten at the gacha, puts the drawn
    /// characters in party 1's places and lends the first drawn as a helper; loads the save.
    /// </summary>
    public void SignUpWithParty(string playerName, string gameUrl, string accountUrl)
    {
        name_ = playerName;
        CreateAccount(gameUrl, accountUrl);
        AssetHostFixture.Run(new QuestWebOperator<Web.ResponseGachaOpen>(new Web.RequestGachaOpen { gacha_id = 1, gacha_roll_table_master_id = 2 }));
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        int[] drawn = LoadUserData.User.YaorozuList.Values.Select(y => y.Data.MasterId).ToArray();
        AssetHostFixture.Run(new QuestWebOperator<Web.ResponseYaorozuPartyUpdate>(new Web.RequestYaorozuPartyUpdate { party_id = 1, party_member = Enumerable.Range(0, 3).Select(i => new Web.RequestYaorozuPartyUpdate.PartyMember { yaorozu_num = i + 1, yaorozu_id = drawn[i % drawn.Length] }).ToArray() }));
        AssetHostFixture.Run(new QuestWebOperator<Web.ResponseYaorozuSetYaorozuAsHelper>(new Web.RequestYaorozuSetYaorozuAsHelper { yaorozu_id = drawn[0] }));
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
    }

    private readonly System.Collections.Generic.Queue<System.Func<bool>> steps_ = new System.Collections.Generic.Queue<System.Func<bool>>();
    private int wait_;

    /// <summary>
    /// The Menu scene's root objects (as MenuPlayer.StartMenu adds them), from which the player opens the multi quest
    /// select and, as host, taps the quest's plate, the strongest helper and the multi decision, which make the room,
    /// then the room's sortie (PlaySortie plays them).
    /// </summary>
    public void OpenRoom()
    {
        StartMenu();
        Steps(Tap("QuestList/plate0/Plate"), Tap("BtnStrongestHelper"), Tap("BattleBefore/Base/BtnMultiDecision/Btn"), Tap("Bace/Btn/BtnSally"));
    }

    /// <summary>
    /// The Menu scene, from which the player opens the multi quest select and, as guest, types the room's name into the
    /// room search as far as its field takes it (its character limit), searches and enters the room with the strongest
    /// helper (PlaySortie plays them).
    /// </summary>
    public void EnterRoom(string roomName)
    {
        StartMenu();
        Steps(Tap("Guest/BtnMulti"), () => { TMPro.TMP_InputField field = Find("MultiRoomSearch/InputField").GetComponent<TMPro.TMP_InputField>(); field.text = roomName.Substring(0, System.Math.Min(roomName.Length, field.characterLimit)); return true; }, Tap("MultiRoomSearch/Btn"), Tap("BtnStrongestHelper"), Tap("BattleBefore/Base/BtnMultiEntry/Btn"));
    }

    /// <summary>The room code that the menu's room screen shows, null before it shows one.</summary>
    public string ShownRoomCode
    {
        get
        {
            Transform text = MenuRoot.IsValid ? Find("PartyContent/RoomID/TextRoomID") : null;
            return text == null || text.GetComponent<TMPro.TextMeshProUGUI>().text.Length == 0 ? null : text.GetComponent<TMPro.TextMeshProUGUI>().text;
        }
    }

    private void StartMenu()
    {
        GpsDevice.SetFix((float)Here.latitude_, (float)Here.longitude_, 5f);
        MenuSceneDeliverParam.Create(MenuManager.Scene.Yaorozu, null);
        MenuFrameTests.StartMenuScene();
        new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
        new GameObject("Main Camera").AddComponent<Camera>();
        Steps(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.Yaorozu && MenuManager.LoadStart(MenuManager.Scene.MultiQuestSelect));
    }

    private void Steps(params System.Func<bool>[] steps) { foreach (System.Func<bool> step in steps) { steps_.Enqueue(step); } }

    /// <summary>A press of the active button at the path under the menu's root once it takes a press.</summary>
    private static System.Func<bool> Tap(string path) { return () => Find(path) != null && Press(Find(path)); }

    private static Transform Find(string path)
    {
        return MenuRoot.Instance.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.gameObject.activeInHierarchy && Path(t).EndsWith(path));
    }

    /// <summary>The name of the network room the player is in.</summary>
    public string RoomName { get { return AlneTec.NormerelNetwork.room == null ? null : AlneTec.NormerelNetwork.room.name; } }

    /// <summary>
    /// One frame of the player on the way to the map: plays the next step (a tap once its button shows and takes a
    /// press) a second after the last; puts in the map scene's loader and the scenario scene's objects as those scenes
    /// load (their content is not written).
    /// </summary>
    public void PlaySortie()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapBody" && Object.FindObjectOfType<MapBodyLoader>() == null && !SingletonBehaviour<MapBody>.IsValid)
        {
            new GameObject("MapBodyLoader").AddComponent<MapBodyLoader>();
        }
        if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Scenario").IsValid() && GameObject.Find("ScenarioObjects") == null)
        {
            QuestFlowTests.ScenarioSceneContent();
            MessageWindowContent();
        }
        if (steps_.Count > 0 && --wait_ <= 0 && MenuRoot.IsValid && steps_.Peek()())
        {
            steps_.Dequeue();
            wait_ = 60;
        }
    }

    private static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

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


    /// <summary>Whether the player may move on the map; the quest start's caution and mission window are closed as the player does.</summary>
    public bool Movable
    {
        get
        {
            if (!MapHud.IsValid) { return false; }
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

    /// <summary>Whether the map knows no player locked to a point (the players' last actions' unlocks are in).</summary>
    public bool NoPointLocked { get { return MapBody.GetMultiController().Players.Values.All(p => p.LockApLocalVariableUniqId < 0); } }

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
    /// press, answers a text choice with the one of the index and a word choice with the first; else taps the screen.
    /// </summary>
    public void PlayStandbyRoom(int answer = 0)
    {
        Transform room = MapActionHud.Instance.transform.Find("StandbyRoom").GetChild(0);
        bool applied = room.gameObject.activeInHierarchy && room.GetComponent<Animator>().IsState("Show") && Press(room.Find("ContentSpace/BtnApply"));
        if (!applied && !Choose("LayoutChoiceLong", answer) && !Choose("LayoutChoiceShort", 0) && Time.frameCount % 2 == 0)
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

    /// <summary>Presses the choice of the index of the message window's choices when they show.</summary>
    private static bool Choose(string choices, int index)
    {
        Transform layout = GameObject.Find("ScenarioObjects").transform.Find("MapMessageWindow/ChoiceGroup/" + choices);
        return layout.gameObject.activeInHierarchy && layout.GetComponent<Animator>().IsState("Show") && Press(layout.GetChild(index).GetComponentInChildren<ExButton>().transform);
    }

    /// <summary>Presses the button when it shows and takes a press.</summary>
    private static bool Press(Transform button)
    {
        UnityEngine.UI.Button target = button.GetComponent<UnityEngine.UI.Button>();
        if (!button.gameObject.activeInHierarchy || !target.enabled || !target.interactable) { return false; }
        target.onClick.Invoke();
        return true;
    }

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

    public void SendRegion(double latitude, double longitude) { MapBody.GetMultiController().GetComponentInChildren<MapMultiOperator>().SendRegion(new GoogleMapAPIv2.Location(latitude, longitude)); }

    /// <summary>The region centres received from the other players.</summary>
    public string[] Regions { get { return MapBody.GetMultiController().Storage.MapRegion.Contents.Select(l => l.latitude_ + "," + l.longitude_).ToArray(); } }

    private BattleMultiController battle_;

    /// <summary>
    /// One frame (of 1/10 s) of the player at a multi battle point: in its standby room as PlayStandbyRoom plays it; once
    /// the battle scene loads, its loader is put in (the scene's content is not written) and auto mode is switched on
    /// with the HUD's toggle; the damage received from the other and the hit texts are kept while the battle
    /// runs, and the win's result dialog is closed with its OK button.
    /// </summary>
    public void PlayBattlePoint()
    {
        Application.targetFrameRate = 10;
        if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("BattleBody").isLoaded && !Battle.IsValid && Object.FindObjectOfType<BattleBodyLoader>() == null)
        {
            new GameObject("BattleBody").AddComponent<BattleBodyLoader>();
        }
        if (!Battle.IsValid || Battle.GetRuler() == null)
        {
            PlayStandbyRoom();
            return;
        }
        if (battle_ == null)
        {
            battle_ = Battle.GetMultiController();
            BattleRunTests.SwitchAutoOn();
        }
        if (turn_ != Battle.GetRuler().TurnNo)
        {
            turn_ = Battle.GetRuler().TurnNo;
            DamageReceived = Storage.TurnData.Contents.Sum(t => t.Value.data_.enemies_.Sum(e => e.damage_));
            HitTexts = HitTexts.Union(Object.FindObjectOfType<BattleHitText>().transform.Find("HitTexts").GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text)).ToArray();
        }
        CloseResultDialog();
    }

    private int turn_;

    /// <summary>The win's result dialog closed with its OK button once it takes a tap, as the player does.</summary>
    private static void CloseResultDialog()
    {
        Transform ok = Battle.Instance.N(b => b.DialogManager.transform.Find("Result/Basic/BattleResult/BtnHorizontalLayout/BtnLayoutItem01/Btn"));
        if (ok != null && ok.GetComponent<UnityEngine.UI.Button>().interactable)
        {
            ok.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }
    }

    /// <summary>The numbers that the battle's hit texts showed, as seen at each turn's start.</summary>
    public string[] HitTexts { get; private set; } = new string[0];

    /// <summary>The damage to the enemies in the turn data received from the other, up to the latest turn's start.</summary>
    public int DamageReceived { get; private set; }

    private BattleMultiRpcRecieveData Storage { get { return SingletonBehaviour<BattleMultiOperatorHolder>.Instance.GetStorage(battle_.RoomId); } }
}
