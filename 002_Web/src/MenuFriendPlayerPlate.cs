/*
 * One player row in a friend list. The constructor instantiates the row and the character icon. It
 * wires tap and long press on the icon to a detail view, and wires the follow and unfollow
 * buttons, which stay hidden until SetMode. Setup stores the Friend and runs a coroutine that
 * loads master data, builds the character data, and fills name, level, last login, relation icons
 * and icon art. A button press sends a web request in a coroutine. On success it updates the local
 * follow count, shows a dialog, sets the execute flag and calls the registered table callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System;
using System.Collections;

using System.Collections.Generic;
using Web;

public class MenuFriendPlayerPlate
{
    GameObject rootObject_ = null;
    GameObject charaIcon_ = null;

    MenuCharacterData characterData_ = null;
    Friend info_ = null;

    GameObject removeObject_ = null;
    GameObject applyObject_ = null;

    /// <summary>
    /// This is true from a button press until the web request coroutine ends, and presses made
    /// meanwhile are ignored.
    /// </summary>
    bool isDoCoroutine_ = false;
    /// <summary>
    /// This is set after any successful follow or unfollow and is cleared only by ClearExecute.
    /// </summary>
    bool isExecute_ = false;
    /// <summary>
    /// Apply is the starting value, but both buttons stay hidden until SetMode is called.
    /// </summary>
    Mode modeId_ = Mode.Apply;

    /// <summary>
    /// Each action holds one callback; registering again replaces it.
    /// </summary>
    UnityAction<Friend> applyAction_ = null;
    UnityAction<Friend> removeAction_ = null;

    public enum Mode { Apply, Remove }

    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Friend/FriendPlayer");

    public MenuFriendPlayerPlate(Transform parent, int index)
    {
        // Rows are named by index, so index 3 gives "FriendPlayer3".
        rootObject_ = MenuInstantiateObject.Instantiate(parent, cacheObj_.I, "FriendPlayer" + index);
        Transform root = rootObject_.transform;

        RectTransform rectTransform = root.Find("PosCharaIcon") as RectTransform;
        // The character icon is sized to the PosCharaIcon rect.
        MenuInstantiateObject instanceObject = new MenuInstantiateObject(rectTransform, CharaIconUtility.IconPrefab, "CharaIcon", rectTransform.rect.size);
        charaIcon_ = instanceObject.GetObject();
        characterData_ = null;

        ExButton button = charaIcon_.GetComponent<ExButton>();
        button.onClick.AddListener(CreateDetail);
        // Both a tap and a long press open the same detail view.
        button.OnLongPress.AddListener(CreateDetail);

        applyAction_ = null;
        removeAction_ = null;

        characterData_ = null;

        removeObject_ = root.Find("BtnRelease").gameObject;
        // Both buttons start hidden; SetMode later shows exactly one of them.
        removeObject_.SetActive(false);
        Button removeButton = removeObject_.GetComponent<Button>();
        removeButton.onClick.AddListener(RemoveCallback);

        applyObject_ = root.Find("BtnFollow").gameObject;
        applyObject_.SetActive(false);
        Button applyButton = applyObject_.GetComponent<Button>();
        applyButton.onClick.AddListener(ApplyCallback);

        isDoCoroutine_ = false;
        isExecute_ = false;
    }

    public Friend FriendInfo { get { return info_; } }
    /// <summary>
    /// This reads activeSelf, so a row still counts as active when only its parent is hidden.
    /// </summary>
    public bool IsActive { get { return rootObject_.activeSelf; } }
    public bool IsExecute { get { return isExecute_; } }

    public void Setup(Friend info, MenuProperty.RelationType relationType)
    {
        info_ = info;

        // The coroutine runs on a component added to the icon object; each Setup call adds another
        // component.
        MenuCoroutineComponent coroutine = charaIcon_.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc<MenuProperty.RelationType>(SetupCoroutine, relationType));
    }

    private IEnumerator SetupCoroutine(MenuProperty.RelationType relationType)
    {
        YaorozuMasterData masterData = null;
        // With resident data present, the cached holder is used once it has loaded; otherwise the
        // master data is loaded directly.
        if (SingletonBehaviour<MenuResidentData>.IsValid)
        {
            MenuYaorozuMasterHolder yaoMaster = MenuResidentData.YaorozuMaster;
            if(!yaoMaster.IsLoad)
            {
                yield return new WaitUntil(() => { return yaoMaster.IsLoad; });
            }

            masterData = yaoMaster.Get(info_.help_yaorozu.id);
        }
        else
        {
            masterData = YaorozuMasterData.Load(info_.help_yaorozu.id);
        }
        // characterData_ is set only here, so CreateDetail does nothing until this step has run.
        characterData_ = MakeCharacterData(masterData);

        Transform root = rootObject_.transform;

        TextMeshProUGUI nameText = root.Find("Name/Text").GetComponent<TextMeshProUGUI>();
        nameText.text = info_.nickname;

        TextMeshProUGUI lvText = root.Find("Lv/TextLvCount").GetComponent<TextMeshProUGUI>();
        lvText.text = info_.help_yaorozu.level.ToString();

        TextMeshProUGUI lastLoginText = root.Find("LastLogin/PlateStatus00/Body/Text").GetComponent<TextMeshProUGUI>();
        lastLoginText.text = ConvLastLoginString(info_.latest_login_time);

        SetRelationType(root, relationType);

        yield return MenuIconSetUtility.SetIconSync(charaIcon_.transform, characterData_.Data);
    }

    private MenuCharacterData MakeCharacterData(YaorozuMasterData masterData)
    {
        Yaorozu data = info_.help_yaorozu;

        // The array has MaxEquipmentCount slots, filled from the two equipment ids, so the loop
        // relies on MaxEquipmentCount being at most 2.
        EquipmentData[] equipments = new EquipmentData[EquipmentData.MaxEquipmentCount];
        int[] equipmentId = new int[] { data.equipment_1_master_id, data.equipment_2_master_id };
        for (int i = 0; i < EquipmentData.MaxEquipmentCount; ++i)
        {
            equipments[i] = null;
            // An invalid id leaves its slot null, meaning no equipment is in that slot.
            if (UniqueMasterData.IsValidId(equipmentId[i]))
            {
                EquipmentMasterData param = EquipmentMasterData.Load(equipmentId[i]);
                equipments[i] = new EquipmentData(param);
            }
        }

        YaorozuData characterData = new YaorozuData(masterData, equipments);
        characterData.SetRank(data.material_enhance_rank);
        characterData.SetStockedValue(data.stock);
        characterData.SetLevel(data.level, true);

        return new MenuCharacterData(characterData, -1);
    }

    public void SetActive(bool isActive)
    {
        rootObject_.SetActive(isActive);
    }

    /// <summary>
    /// Apply shows only the follow button and Remove shows only the unfollow button.
    /// </summary>
    public void SetMode(Mode modeId)
    {
        modeId_ = modeId;
        applyObject_.SetActive(modeId_ == Mode.Apply);
        removeObject_.SetActive(modeId_ == Mode.Remove);
    }

    private void SetRelationType(Transform root, MenuProperty.RelationType typeId)
    {
        GameObject iconFollow = root.Find("Followers/IconFollow").gameObject;
        GameObject iconFollower = root.Find("Followers/IconFollower").gameObject;
        GameObject iconFollowEx = root.Find("Followers/IconFollowEX").gameObject;

        switch (typeId)
        {
            case MenuProperty.RelationType.FromMyselfToOther:
                iconFollow.SetActive(true);
                iconFollower.SetActive(false);
                iconFollowEx.SetActive(false);
                break;
            case MenuProperty.RelationType.FromOtherToMyself:
                iconFollow.SetActive(false);
                iconFollower.SetActive(true);
                iconFollowEx.SetActive(false);
                break;
            case MenuProperty.RelationType.EachOther:
                iconFollow.SetActive(false);
                iconFollower.SetActive(false);
                iconFollowEx.SetActive(true);
                break;
            // Any other relation value hides all three relation icons.
            default:
                iconFollow.SetActive(false);
                iconFollower.SetActive(false);
                iconFollowEx.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The time since last login is shown in minutes, then hours, then days. For example, 90
    /// minutes gives TotalHours 1.5, which becomes "1時間前", and 30 hours gives "1日前". A login in the
    /// future gives negative minutes and so a negative minute count. DateTime.Parse throws on text
    /// it cannot parse.
    /// </summary>
    private string ConvLastLoginString(string login)
    {
        DateTime loginTime = DateTime.Parse(login);
        TimeSpan ts = DateTime.Now - loginTime;

        int time = (int)ts.TotalMinutes;
        if (time < 60) return time.ToString() + "分前";

        time = (int)ts.TotalHours;
        if (time < 24) return time.ToString() + "時間前";

        time = (int)ts.TotalDays;
        // 60 days or more falls through to the fixed text below.
        if (time < 60) return time.ToString() + "日前";

        return "60日以上前";
    }

    private void CreateDetail()
    {
        // Taps are ignored until SetupCoroutine has built the character data.
        if (characterData_ == null) return;

        MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();

        detail.Initialize(MenuYaorozuDetail.Mode.Simple);
        detail.SetYaorozuData(characterData_);

        // The detail coroutine runs on the MenuRoot singleton rather than on this row.
        SingletonBehaviour<MenuRoot>.Instance.StartCoroutine(DetailCoroutine());
    }

    private IEnumerator DetailCoroutine()
    {
        MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
        detail.SetActive(true);

        yield return new WaitUntil(() => { return detail.IsBack; });

        // The back flag is cleared before hiding, so it cannot close the next detail view as soon
        // as that view opens.
        detail.ClearBackFlag();
        detail.SetActive(false);

        yield return null;
    }

    private void ApplyCallback()
    {
        if (isDoCoroutine_) return;

        PlayerStatisticsData data = Singleton<LoadUserData>.Instance.Data.Statistics;
        // At or above the follow limit, a failure dialog is shown and no request is sent;
        // isDoCoroutine_ stays false.
        if (data.FollowCount >= Singleton<PlayerDataMaximum>.Instance.followPlayerMaximum)
        {
            MenuCommonDialog.ShowFollowerResult(MenuResultFriend.Result.FailedFollow, string.Empty);
            return;
        }

        // The flag is set before the coroutine starts, so a second tap in the same frame is
        // ignored.
        isDoCoroutine_ = true;

        MenuCoroutineComponent coroutine = rootObject_.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc<ulong>(ProcApplyCoroutine, info_.unique_id));
    }

    private IEnumerator ProcApplyCoroutine(ulong targetId)
    {
        isDoCoroutine_ = true;

        Web.RequestFiendFollow request = new RequestFiendFollow()
        {
            target_unique_id = targetId
        };

        MenuWebUtility<RequestFiendFollow, ResponseFiendFollow> webOp = new MenuWebUtility<RequestFiendFollow, ResponseFiendFollow>();
        yield return webOp.ExecuteCoroutine(request);

        if (webOp.Result == MenuWebUtility<RequestFiendFollow, ResponseFiendFollow>.ResultId.Complete)
        {
            PlayerStatisticsData data = Singleton<LoadUserData>.Instance.Data.Statistics;
            // The local follow count rises only on Complete; any other result changes no count and
            // calls no callback.
            data.SetFollowCount(data.FollowCount + 1);

            // ダイアログ表示
            MenuCommonDialog.ShowFollowerResult(MenuResultFriend.Result.Success, info_.nickname);

            isExecute_ = true;
            // The follower table reacts by switching this row to the unfollow button.
            if (applyAction_ != null) applyAction_.Invoke(info_);
        }

        isDoCoroutine_ = false;
        yield return null;
    }

    private void RemoveCallback()
    {
        if (isDoCoroutine_) return;

        isDoCoroutine_ = true;

        MenuCoroutineComponent coroutine = rootObject_.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc<ulong>(ProcRemoveCoroutine, info_.unique_id));
    }

    private IEnumerator ProcRemoveCoroutine(ulong targetId)
    {
        isDoCoroutine_ = true;

        Web.RequestFriendUnfollow request = new RequestFriendUnfollow()
        {
            target_unique_id = targetId
        };

        MenuWebUtility<RequestFriendUnfollow, ResponseFriendUnfollow> webOp = new MenuWebUtility<RequestFriendUnfollow, ResponseFriendUnfollow>();
        yield return webOp.ExecuteCoroutine(request);

        if (webOp.Result == MenuWebUtility<RequestFriendUnfollow, ResponseFriendUnfollow>.ResultId.Complete)
        {
            PlayerStatisticsData data = Singleton<LoadUserData>.Instance.Data.Statistics;
            // The local follow count drops by one only after the server confirms the unfollow.
            data.SetFollowCount(data.FollowCount - 1);

            // フォロー解除しました
            string message = string.Format(MixedTextMasterData.GetValue("MenuDialogRemoveFollow"), info_.nickname);
            // The OK dialog runs on the TopDialogManager object, and this coroutine does not wait
            // for it.
            MenuCoroutineComponent coroutine = SingletonBehaviour<TopDialogManager>.Instance.gameObject.AddComponent<MenuCoroutineComponent>();
            coroutine.SetCoroutine(new MenuCoroutineFunc<string, string>(MenuCommonDialog.ShowOkDialog, string.Empty, message));

            isExecute_ = true;
            // The follow table removes this player's entry, and the follower table switches the
            // row back to the follow button.
            if (removeAction_ != null) removeAction_.Invoke(info_);
        }

        // The flag is reset on every result, so a failed request can be retried.
        isDoCoroutine_ = false;
        yield return null;
    }

    public void ClearExecute()
    {
        isExecute_ = false;
    }

    public void RegisterApplyAction(UnityAction<Friend> action)
    {
        applyAction_ = action;
    }

    public void RegisterRemoveAction(UnityAction<Friend> action)
    {
        removeAction_ = action;
    }
}
