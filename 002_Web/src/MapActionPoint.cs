using UnityEngine;
using System.Collections;

public class MapActionPoint
{
    ActionPointIcon instance_;
    GameObject missionHighlight_;
    int missionHighlightRefCount_;
    int missionIndex_ = -1;
    MapPointNoticeFlag approachFlag_;
    bool isPointNotice_;
    readonly bool needShowEffect_;

    public MapActionPoint(MapAction action, bool hideOnOutOfLader = false, bool needShowEffect = false)
    {
        ActionData = action;
        HideOnOutOfLader = hideOnOutOfLader;
        needShowEffect_ = needShowEffect;
        InitPointNoticeFlag();
    }

    public MapActionPoint(MapAction action, Location location, bool hideOnOutOfLader, bool needShowEffect = false)
            : this(action, hideOnOutOfLader, needShowEffect)
    {
        InitLocation = location;
    }

    ActionPointIcon GetInstance()
    {
        return instance_ = (instance_ != null ? instance_ : SingletonBehaviour<ActionPointManager>.Instance.CreateIcon(this));
    }

    public bool HasIcon { get { return instance_ != null; } }
    public int UniqueID { get { return ActionData.ActionPointUniqueId; } }
    public Vector3 InitLocalPoint { get; private set; }
    public bool GetWorldIconPos(out Vector2 res)
    {
        if (ActionData.IsFinished)
        {
            res = Vector2.zero;
            return false;
        }
        if (HasIcon)
        {
            res = GetInstance().transform.GetPos2D();
            return true;
        }
        else
        {
            res = GetInstance().transform.GetPos2D();
            return HasIcon;
        }
    }
    public Location InitLocation { get; private set; }
    public MapAction ActionData { get; private set; }
    public ActionPointMasterData MasterData { get { return ActionData.MasterData; } }
    public bool HideOnOutOfLader { get; private set; }
    bool IsClearShowNear { get { return !ActionData.HasShowNear || InRangeLader; } }

    /// <summary>
    /// 自身のマルチ獲得数（背景/好感度）用のアクションポイントならばビットフラグの位置
    /// それ以外は-1
    /// </summary>
    public int GetMultiMissionIndex()
    {
        if (this.MasterData.attribute_ != MapActionPointAttribute.MultiMapReward)
        {
            return -1;
        }
        if (missionIndex_ < 0)
        {
            missionIndex_ = MapBody.GetGameData().GetMainMissionIndexFromLocation(SingletonBehaviour<MapField>.Instance.PlayRegion, InitLocation);
        }
        return missionIndex_;
    }

    bool InRangeLader
    {
        get
        {
            return SingletonBehaviour<ActionPointManager>.IsValid && SingletonBehaviour<ActionPointManager>.Instance.InRangeLader(InitLocalPoint);
        }
    }
    public bool Shown { get; private set; }

    public void SetLocation(Location location, Vector3 localPosition)
    {
        InitLocation = location;
        InitLocalPoint = localPosition;
        if (HasIcon) { GetInstance().transform.localPosition = InitLocalPoint; }
        if (missionHighlight_ != null) { missionHighlight_.transform.localPosition = InitLocalPoint; }
    }

    /// <summary>
    /// 画面内の状態を更新する。
    /// </summary>
    public bool UpdateInScreen()
    {
        if (ActionData.IsFinished)
        {
            SetInteractable(false);
            return false;
        }

        var result = CheckShowCondition();
        SetActive(Shown);
        if (HasIcon)
        {
            SetInteractable(InRangeLader);
        }
        if (Shown && HideOnOutOfLader && HasIcon)
        {
            GetInstance().CheckSwitchIcon();
        }
        return result;
    }
    /// <summary>
    /// 表示条件を調べる。ゲーム開始時に表示されているか、
    /// または条件を満たして表示されるタイミングならばtrue
    /// </summary>
    public bool CheckShowCondition()
    {
        // 一度は消え確定した場合は絶対表示しない
        if (Shown || ActionData.IsFinished) { return false; }
        return ((Shown = GetIsClearShow()) && (ActionData.HasShowCondition || needShowEffect_));
    }

    public bool NeedReplace()
    {
        return !Shown && GetIsClearShow() && ActionData.HasShowVariable
                && ActionData.MasterData.attribute_ == MapActionPointAttribute.Replace;
    }

    public void DestroyInstance()
    {
        if (HasIcon)
        {
            GameObject.Destroy(GetInstance().gameObject);
        }
        if (missionHighlight_ != null)
        {
            GameObject.Destroy(missionHighlight_);
            missionHighlightRefCount_ = 0;
        }
    }

    public void CreateMissionHighlight(GameObject prefab, Transform transform)
    {
        if (missionHighlight_ == null)
        {
            missionHighlight_ = GameObject.Instantiate(prefab, transform, false);
            missionHighlight_.SetActive(HasIcon && GetInstance().isActiveAndEnabled);
            missionHighlight_.transform.localPosition = new Vector3(InitLocalPoint.x, InitLocalPoint.y, 0f);
        }
        ++missionHighlightRefCount_;
    }

    public void DestroyMissionHighlight()
    {
        missionHighlightRefCount_ = Mathf.Max(0, missionHighlightRefCount_ - 1);
        if (missionHighlightRefCount_ == 0)
        {
            GameObject.Destroy(missionHighlight_);
        }
    }

    bool GetIsClearShow()
    {
        return IsClearShowNear && ActionData.IsClearShowVariable && GetIsClearMapMultiMission();
    }

    bool GetIsClearMapMultiMission()
    {
        var missionIndex = GetMultiMissionIndex();
        return missionIndex < 0 || MapBody.GetGameData().Missions.IsAchievedMainMissionAtIndex(missionIndex);
    }

    public void SetActive(bool enable)
    {
        if (!HasIcon)
        {
            if (!enable || !GetIsClearShow()) { return; }
        }

        GetInstance().SetActive(enable);

        if (missionHighlight_ != null)
        {
            missionHighlight_.SetActive(enable);
        }
    }
    void SetInteractable(bool enable)
    {
        if (!HasIcon) { return; }

        GetInstance().Interactable = enable;
        if (enable && CanPointNotice())
        {
            isPointNotice_ = true;
#if UNITY_IOS || UNITY_ANDROID
            Handheld.Vibrate();
#endif
        }
    }

    void InitPointNoticeFlag()
    {
        approachFlag_ = MapPointNoticeFlag.None;
        var hostAction = ActionData.GetHostAction();
        if (hostAction != null)
        {
            approachFlag_ |= hostAction.GetPointNoticeFlag();
        }
        approachFlag_ |= (ActionData.HasShowNear ? MapPointNoticeFlag.ShowNear : MapPointNoticeFlag.None);
        approachFlag_ |= (HideOnOutOfLader ? MapPointNoticeFlag.FarAwayUnknown : MapPointNoticeFlag.None);
    }

    bool CanPointNotice()
    {
        if (isPointNotice_ || !MapBody.Available || !IsClearShowNear) { return false; }

        var playerId = MapBody.GetMultiController().PlayerId;
        var isGuide = SingletonBehaviour<MapGuideManager>.IsValid
                && SingletonBehaviour<MapGuideManager>.Instance.GetCurrentGuideApUniqueId(playerId) == UniqueID;
        approachFlag_ = approachFlag_.SetFlag(MapPointNoticeFlag.Guide, isGuide);
        var isMission = MapBody.GetGameData().IsMissionRelationApUniqueId(MasterData.id_);
        approachFlag_ = approachFlag_.SetFlag(MapPointNoticeFlag.Mission, isMission);

        return (Singleton<LocalSaveData.Body>.Instance.mapPointNoticeType_ & approachFlag_) != 0;
    }

    public IEnumerator PLAY_ACTION_BY_SIMULATOR()
    {
        if (ActionData != null) yield return ActionData.Play();
    }

    public void SetRotate(float degree)
    {
        if (HasIcon)
        {
            GetInstance().SetRotate(degree);
            if (missionHighlight_ != null)
            {
                missionHighlight_.transform.localEulerAngles = Vector3.forward * degree;
            }
        }
    }

    public override string ToString()
    {
        var apId = this.MasterData != null ? this.MasterData.Id : -1;
        var masterDataName = this.MasterData != null ? this.MasterData.name_ : string.Empty;
        var varId = ActionData.Variable.UniqId;
        var varIsClear = ActionData.Variable.IsClear ? "解決済み" : "未解決";
        return $"UniqId:{UniqueID}, ApId:{apId}, Name:{masterDataName}, VarId:{varId}, {varIsClear}";
    }
}
