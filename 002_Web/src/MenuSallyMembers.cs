/*
 * Manages the swipeable party display on the sally screen. Two plates take turns as front and back
 * while MenuSwipeMove moves them over an invisible panel, and its callbacks fill the back plate
 * and switch the current party index. All eight parties' members and assists are cached once at
 * construction. Update hit-tests the front plate's four icons when a press ends or is held long
 * enough, and exposes the result through SelectIndex and IsLongPress until the owner calls
 * ClearSelectIndex. Setting IsUpdateMember makes the next Update rebuild the front plate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class MenuSallyMembers {
    // ===================================================
    // 変数
    // ===================================================

    private int selectIndex_ = 0;
    private bool isLongPress_ = false;

    private Camera camera_ = null;
    private MenuPanelObject panel_;
    private MenuSallyMembersPlate plate_;
    private MenuPartyData[] partyData_;
    private MenuCharacterData helperData_;
    private MenuSwipeMove swipeMove_;

    private GameObject buttonObj_ = null;
    private ExButton exButton_ = null;

    /// <summary>
    /// Pointer-down state seen at the end of the previous Update, used to detect the frame a press
    /// ends.
    /// </summary>
    private bool isDragging_ = false;
    private bool isSwipeMoving_ = false;

    // ===================================================
    // プロパティ
    // ===================================================

    public int SelectIndex {
        get {
            return selectIndex_;
        }
    }

    public bool IsLongPress {
        get {
            return isLongPress_;
        }
    }

    /// <summary>
    /// When set, the next Update rebuilds the front plate from the cached party data and the
    /// current helper, then clears the flag.
    /// </summary>
    public bool IsUpdateMember {
        get;
        set;
    }

    public bool IsSwipeMoving {
        get {
            return isSwipeMoving_;
        }
    }

    // ===================================================
    // 生成と破棄
    // ===================================================

    public MenuSallyMembers(Transform root, Camera camera, MenuCharacterData helperData) {
        helperData_ = helperData;
        camera_ = camera;
        // 開始時のパーティを決定
        int curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
        isDragging_ = false;

        // キャラ立ち絵
        RectTransform partyMembersRect = root.Find("PosPartyMembers") as RectTransform;

        plate_ = new MenuSallyMembersPlate(partyMembersRect);
        plate_.FrontPlate.SetActive(true);

        // スワイプ用パネル
        panel_ = new MenuPanelObject(
            root,
            "SwipePanel",
            new Vector3(partyMembersRect.localPosition.x, partyMembersRect.localPosition.y, partyMembersRect.localPosition.z),
            new Vector2(partyMembersRect.sizeDelta.x, partyMembersRect.sizeDelta.y),
            color: new Color(1, 1, 1, 0)
            );
        panel_.Object.AddComponent<MenuSwipeComponent>();

        // スワイプのクラスを初期化
        swipeMove_ = new MenuSwipeMove(
            SetupCallback,
            SwitchCallback,
            SetActiveFrontObject,
            SetActiveBackObject,
            curPartyIndex);
        // The plate width plus 30 is passed to the swipe setup together with the panel.
        swipeMove_.Initialize(panel_.Object, new Vector3(0, 0, 0), plate_.Rectangle.width + 30.0f);


        // This button sits at zero scale; only its LongPressSecond is read, as the long-press
        // threshold.
        buttonObj_ = new GameObject("ButtonObject");
        buttonObj_.transform.SetParent(root);
        buttonObj_.transform.localPosition = Vector3.zero;
        buttonObj_.transform.localScale = Vector3.zero;
        exButton_ = buttonObj_.AddComponent<ExButton>();

        // パーティデータを取得
        partyData_ = new MenuPartyData[8];
        // Snapshot of parties 0 to 7, three members and three assists each. Later redraws read
        // this cache, not the user data.
        for(int i = 0; i < partyData_.Length; i++) {
            PartyData userParty = Singleton<LoadUserData>.Instance.Data.PartyList[i];
            // パーティデータを登録
            partyData_[i] = new MenuPartyData();
            partyData_[i].SetMemberData(
                userParty.YaorozuList[0],
                userParty.YaorozuList[1],
                userParty.YaorozuList[2]
                );
            partyData_[i].SetAssistMemberData(
                userParty.AssistList[0],
                userParty.AssistList[1],
                userParty.AssistList[2]
                );
        }

        // 一枚目のプレートをセットアップ
        MenuPartyData party = partyData_[curPartyIndex];
        // The helper is always the fourth entry, so plate slot 3 shows it.
        var partyMembers = new MenuCharacterData[] { party.MemberData[0], party.MemberData[1], party.MemberData[2], helperData_ };
        plate_.SetupFrontPlate(curPartyIndex, partyMembers);

        // パーティが変化していないのでFALSEのまま
        IsUpdateMember = false;


        // ページ番号視覚化の処理ここから
        {
            // The page indicator is moved to the last sibling so it draws above the plates. Each
            // child is registered with its page index.
            Transform layoutPage = root.Find("LayoutPage");
            layoutPage.SetAsLastSibling();
            for(int i = 0; i < layoutPage.childCount; i++) {
                Transform child = layoutPage.GetChild(i);
                swipeMove_.SetupPageSymbol(child, "Now", "Next", i);
            }
        }
        // ページ番号視覚化の処理ここまで
        selectIndex_ = -1;
        isLongPress_ = false;
        isSwipeMoving_ = false;
    }

    // ===================================================
    // パブリック関数
    // ===================================================
    /// <summary>
    /// 更新
    /// </summary>
    public void Update() {
        MenuSwipeComponent comp = swipeMove_.Swipe;
        // スワイプ移動終了
        isSwipeMoving_ = swipeMove_.Update();

        // A hit test runs only when no swipe is moving and the pointer was down last frame, and
        // only if it has now been released or has been held past the threshold. Example: with a
        // 1-second threshold, a release after 0.3 s gives a tap (IsLongPress false). Holding for
        // 1.2 s gives a long press (true).
        if(!isSwipeMoving_ && isDragging_) {
            // 離された　あるいは　長押し
            if(!comp.IsDragOn || comp.DragSecond >= exButton_.LongPressSecond) {
                GameObject frontObj = plate_.FrontPlate;
                for(int i = 0; i < 4; i++) {
                    // 丸の位置を座標化する
                    Transform iconTrs = frontObj.transform.Find("CharacterPlate0" + i.ToString());
                    RectTransform iconRect = iconTrs.Find("PosCharaIcon/CharaIcon") as RectTransform;
                    // Each icon's world position is converted to screen space. The pointer offset
                    // from it is then tested against the icon's rect.
                    Vector3 orgPos = camera_.WorldToScreenPoint(iconRect.position);
                    // 押した位置とスクエアが被ってるかどうか
                    Vector2 vec = new Vector2(comp.PointerPos.x - orgPos.x, comp.PointerPos.y - orgPos.y);
                    if(iconRect.rect.Contains(vec) == true) {
                        selectIndex_ = i;
                        isLongPress_ = comp.IsDragOn;
                        break;
                    }
                }
            }
        }
        // Plates follow the swipe positions on every frame.
        SetPlatePosition();
        if(IsUpdateMember == true) {
            var curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
            // 一枚目のプレートをセットアップ
            MenuPartyData party = partyData_[curPartyIndex];
            var partyMembers = new MenuCharacterData[] { party.MemberData[0], party.MemberData[1], party.MemberData[2], helperData_ };
            plate_.SetupFrontPlate(curPartyIndex, partyMembers);
            IsUpdateMember = false;
        }

        // ポイントが移動したかどうか
        isDragging_ = comp.IsDragOn;
    }

    public void SetHelperData(MenuCharacterData helperData) {
        IsUpdateMember = true;
        helperData_ = helperData;
    }

    /// <summary>
    /// 現在選択しているインデックスのキャラデータを取得
    /// </summary>
    public MenuCharacterData GetCurrentMemberData(int index) {
        var curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
        // The index is clamped to 0–3 before reading the cached current party.
        index = Mathf.Clamp(index, 0, 3);
        return partyData_[curPartyIndex].MemberData[index];
    }

    /// <summary>
    /// 選択しているインデックスのクリア
    /// </summary>
    public void ClearSelectIndex() {
        this.selectIndex_ = -1;
        this.isLongPress_ = false;
        // Resetting isDragging_ means the next Update cannot fire a hit test; a later frame must
        // see the pointer down again first.
        this.isDragging_ = false;
    }

    // ===================================================
    // プライベート関数
    // ===================================================
    /// <summary>
    /// 移動させているプレートの座標代入
    /// </summary>
    private void SetPlatePosition() {
        plate_.FrontPlate.transform.localPosition = swipeMove_.FrontPosition;
        plate_.BackPlate.transform.localPosition = swipeMove_.BackPosition;
    }

    /// <summary>
    /// Called by the swipe to prepare the party being moved to. It fills the back plate and flags
    /// the front for a rebuild.
    /// </summary>
    private void SetupCallback(int index) {
        IsUpdateMember = true;
        // 裏にあるプレートの情報更新を確定させる
        MenuPartyData party = partyData_[index];
        var partyMembers = new MenuCharacterData[] { party.MemberData[0], party.MemberData[1], party.MemberData[2], helperData_ };
        plate_.SetupBackPlate(index, partyMembers);
    }

    /// <summary>
    /// Saves the new current party index and swaps the plates, so the prepared back plate becomes
    /// the front.
    /// </summary>
    private void SwitchCallback(int index) {
        // 見えてるプレートをメンバプレート作る
        Singleton<MenuLocalDataUtility>.Instance.SetCurrentPartyIndex(index);
        plate_.SwitchFrontToBack();
    }

    private void SetActiveFrontObject(bool isActive) {
        plate_.FrontPlate.SetActive(isActive);
    }
    private void SetActiveBackObject(bool isActive) {
        plate_.BackPlate.SetActive(isActive);
    }
}
