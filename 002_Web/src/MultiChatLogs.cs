/*
 * Runs the multiplayer chat window as a singleton, and its static entry points do nothing when no
 * instance exists. Initialize builds the layout, the balloon factories and the name prefabs, so it
 * must run before the other calls. Setup binds the send action, records the local player and asks
 * the multiplayer side for the other members. Incoming messages are matched to registered members
 * and become self or other balloons, while information messages become plain balloons. Open
 * switches the map game state to Chat, and Close puts the saved state back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class MultiChatLogs : SingletonBehaviour<MultiChatLogs>
{
    [SerializeField]
    private int holdMsgCount_ = 50;

    private const string macroName_ = "TL_DEBUG";

    private MultiChatMemberManager members_ = new MultiChatMemberManager();
    private List<GameObject> balloons_;
    private MultiChatBalloonsInfo info_;
    private MultiChatBalloonsSelf playerSelf_;
    private MultiChatBalloonsOthers playerOther_;
    private MultiChatLogsLayout layout_;
    private System.Action<string, int, string> sendAction_;
    private bool isSending_;
    /// <summary>
    /// Grows by one for every balloon and is used only for naming, reset only by Initialize.
    /// </summary>
    private int balloonsCount_;
    /// <summary>
    /// Set when a message arrives while the window is not open, and cleared when it opens.
    /// </summary>
    private bool isRecvMsg_;
    private GameObject[] namePref_;
    /// <summary>
    /// The game state to restore on Close, captured by Initialize and by each successful Open.
    /// </summary>
    private MapGameState keepedGameState_;


    public bool IsOpen
    {
        get { return (layout_.StateId == MultiChatLogsLayout.State.Open); }
    }

    public static bool IsReceivedNewMessage
    {
        get
        {
            // Without a valid instance, no new message is reported.
            if (SingletonBehaviour<MultiChatLogs>.IsValid) { return SingletonBehaviour<MultiChatLogs>.Instance.isRecvMsg_; }
            return false;
        }
    }

    public static MultiChatMemberManager.SelfInfo SelfInfo
    {
        get
        {
            // Null until Setup runs, or when no instance exists.
            if (SingletonBehaviour<MultiChatLogs>.IsValid) { return SingletonBehaviour<MultiChatLogs>.Instance.members_.Self; }
            return null;
        }
    }

    public static void RegisterMember(string monobitName, int masterId, string playerName)
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.RegisterMemberImpl(monobitName, masterId, playerName);
        }
    }

    public static void ReceiveMessage(string monobitName, int playerIndex, string message)
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.ReceiveMessageImpl(monobitName, playerIndex, message);
        }
    }

    public static void SetInformation(string message)
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.SetInformationImpl(message);
        }
    }

    public static void Open()
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.OpenImpl();
        }
    }

    public static void Close()
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.CloseImpl();
        }
    }

    public static void DestroyObject()
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.DestroyObjectImpl();
        }
    }

    public static void Setup(MapMultiOperator multiOp, int playerId, string playerUniqId, string playerName, int iconYaorozuId)
    {
        if (SingletonBehaviour<MultiChatLogs>.Instance != null)
        {
            SingletonBehaviour<MultiChatLogs>.Instance.SetupImpl(multiOp, playerId, playerUniqId, playerName, iconYaorozuId);
        }
    }

    public void Initialize()
    {
        balloons_ = new List<GameObject>();
        balloonsCount_ = 0;
        sendAction_ = null;
        isSending_ = false;
        layout_ = new MultiChatLogsLayout(transform);
        layout_.SendButton.onClick.AddListener(SendButtonCallback);
        layout_.CloseButton.onClick.AddListener(Close);
        var parent = layout_.LayoutGroup.transform;
        info_ = new MultiChatBalloonsInfo(parent);
        // Name prefabs are loaded for player numbers 1 to 4 into slots 0 to 3, so a received
        // playerIndex must be between 0 and 3.
        namePref_ = new GameObject[4];
        for (int i = 0; i < namePref_.Length; i++)
        {
            namePref_[i] = MenuMultiPlayMember.LoadMultiNamePrefabForChat(i + 1);
        }
        playerSelf_ = new MultiChatBalloonsSelf(parent);
        playerOther_ = new MultiChatBalloonsOthers(parent);
        if (SingletonBehaviour<MapBody>.IsValid)
        {
            var md = SingletonBehaviour<MapBody>.Instance.MapData;
            // Gives Close a state to restore even before the first Open.
            if (md != null) { keepedGameState_ = md.MapGameState; }
        }
    }

    private void SetupImpl(MapMultiOperator multiOp, int playerId, string playerUniqId, string playerName, int iconYaorozuId)
    {
        sendAction_ = multiOp.SendChatMessage;
        members_.SetSelf(playerUniqId, iconYaorozuId, playerName, playerId);
        // Announces the SelfInfo that SetSelf just stored, so the two calls must stay in this
        // order.
        multiOp.TellChatSelf(SelfInfo.myMonobitName_, SelfInfo.myMasterId_, SelfInfo.myPlayerName_);
        multiOp.RequestChatOthers();
    }

    private void RegisterMemberImpl(string monobitName, int masterId, string playerName)
    {
        members_.AddMember(monobitName, masterId, playerName);
    }


    private void SendButtonCallback()
    {
        if (sendAction_ == null) { return; }
        // Blocks repeated sends until the coroutine below sees the button animator back in its
        // Normal state, then clears the input and unlocks.
        if (isSending_) { return; }
        isSending_ = true;
        sendAction_(SelfInfo.myMonobitName_, SelfInfo.myIndex_, layout_.InputText);
        StartCoroutine(SendButtonCoroutine());
    }

    private IEnumerator SendButtonCoroutine()
    {
        var animator = layout_.SendButton.GetComponent<Animator>();
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Normal"));
        layout_.InputText = string.Empty;
        isSending_ = false;
    }

    private void ReceiveMessageImpl(string monobitName, int playerIndex, string message)
    {
        MultiChatMemberParam member = members_.GetMember(monobitName);
        // Messages from names never registered through RegisterMember are dropped without a
        // balloon.
        if (member == null) { return; }
        if (layout_.StateId != MultiChatLogsLayout.State.Open) { isRecvMsg_ = true; }

        MultiChatBalloonsIcon target = playerSelf_;
        // A message carrying the local player's own name uses the self balloon; every other name
        // uses the other-player balloon.
        if (SelfInfo.myMonobitName_ != monobitName)
        {
            target = playerOther_;
        }
        // The post-increment gives this balloon the current number and moves the counter on for
        // the next one.
        var go = target.Set(namePref_[playerIndex], balloonsCount_++, message, member);
        AddBalloons(go);
    }

    private void SetInformationImpl(string message)
    {
        var go = info_.Set(balloonsCount_++, message);
        AddBalloons(go);
    }

    private void AddBalloons(GameObject obj)
    {
        // With a cap of 50, a list of 51 drops its oldest balloon to 50 and then grows back to 51.
        if (balloons_.Count > holdMsgCount_)
        {
            var remove = balloons_[0];
            Destroy(remove);
            balloons_.RemoveAt(0);
        }
        balloons_.Add(obj);

        // The layout height is rebuilt from every balloon's height plus spacing: balloons 140 and
        // 200 high with spacing 10 give 360.
        float height = 0.0f;
        var grp = layout_.LayoutGroup;

        foreach (var balloon in balloons_)
        {
            var rectTransform = balloon.transform as RectTransform;
            height += rectTransform.sizeDelta.y + grp.spacing;
        }

        var rt = grp.transform as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        // The scrollbar value is reset to 0 after each new balloon.
        layout_.LayoutScroll.value = 0.0f;
    }

    private void OpenImpl()
    {
        // An Open that is already in effect returns early, so the saved state is not overwritten
        // with Chat.
        if (!layout_.Open()) { return; }
        isRecvMsg_ = false;
        if (SingletonBehaviour<MapBody>.IsValid)
        {
            keepedGameState_ = SingletonBehaviour<MapBody>.Instance.MapData.MapGameState;
            SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = MapGameState.Chat;
        }
    }

    private void CloseImpl()
    {
        layout_.Close();
        // The saved state is restored only if the map is still in Chat, so a state changed by
        // other code while the chat was open is kept.
        if (SingletonBehaviour<MapBody>.IsValid
            && SingletonBehaviour<MapBody>.Instance.MapData.MapGameState == MapGameState.Chat)
        {
            SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = keepedGameState_;
        }
    }

    private void DestroyObjectImpl()
    {
        layout_.DestroyObject();
    }

    void Update()
    {
        // layout_ stays null until Initialize, so nothing runs before then.
        if (layout_ != null) { layout_.Update(); }
    }

    /// <summary>
    /// Calls to this method are compiled only when the TL_DEBUG symbol is defined.
    /// </summary>
    [Conditional(macroName_)]
    static private void CHECK_CHATLOG()
    {
        if (!SingletonBehaviour<MultiChatLogs>.IsValid) { DontDestroyObjects.CreateMultiChatLogsOrSkip(); }
    }
}
