/*
 * Moves one map party member and keeps a ring buffer of its recent local positions, so the member
 * behind it can trail it at a fixed path distance. Subclasses supply Check, which moves the model
 * and then calls SaveLocalPosition, while a follower reads its FrontPerson's GetNextLocalPos.
 * Initialize must run before the first Update, because the subscriptions made in Start read
 * charaData_ and soul_. Each frame Start's subscriptions also push the walking flag to the
 * animator and swap the model for the soul object when HP drops to zero.
 */
using UnityEngine;

using UniRx;
using UniRx.Triggers;

public abstract class MapCharacterModel : MonoBehaviour
{
    private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>("Setting/Top/");

    private GameObject soul_;
    private QuestCharacterData charaData_;

    public Vector2 LocalPos
    {
        get { return transform.GetLocalPos2D(); }
        set { transform.SetLocalPos2D(value); }
    }

    private Animator CharaAnimator { get { return cachedAnimator_.GetComponent(transform); } }
    private Animator SoulAnimator { get; set; }

    public MapCharacterModel FrontPerson { get; private set; }

    public float MaxMoveSpeed { get { return MapCharacterModelManager.Instance.MaxMoveSpeed; } }
    public float MinMoveSpeed { get { return MapCharacterModelManager.Instance.MinMoveSpeed; } }
    public float IntervalLocalLength { get { return MapCharacterModelManager.Instance.IntervalLocalLength; } }
    public float WaprIntervalLocalLength { get { return MapCharacterModelManager.Instance.WaprIntervalLocalLength; } }
    public float FollowIntervalLocalLength { get { return MapCharacterModelManager.Instance.FollowIntervalLocalLength; } }

    public abstract bool IsWalking { get; }

    #region LocalPosHistory

    /// <summary>
    /// Ring buffer of recorded positions, 50 slots, where LastIndex marks the newest entry.
    /// </summary>
    private Vector2[] localPosHistory_ = new Vector2[historySize_];

    private int LastIndex { get; set; }
    /// <summary>
    /// Adding this value modulo the length steps one slot backwards; with LastIndex 0 and i = 1 the
    /// index is 49.
    /// </summary>
    private int PrevIndex { get { return localPosHistory_.Length - 1; } }

    #endregion

    #region Animation

    private void ReplaceAnimation(string stateName, AnimationClip clip)
    {
        // The loaded controller has to be an AnimatorOverrideController, otherwise the cast gives
        // null and the indexer below throws.
        var controller = CharaAnimator.runtimeAnimatorController as AnimatorOverrideController;
        var dummyAnimaionName = "dummy" + stateName;

        // Overrides the placeholder clip named after the state, so "Move" replaces the clip
        // "dummyMove".
        controller[dummyAnimaionName] = clip;
    }

    private void InitializeAnimation(QuestCharacterData data)
    {
        CharaAnimator.runtimeAnimatorController =
            AnimatorExtensions.LoadRuntimeAnimator("Map/ModelAnimation/SdChara/MapModelAnimator");

        ReplaceAnimation("Move", data.MotionPattern.MoveMotionList[MoveType.Direct].animationClip_);
        ReplaceAnimation("Idle", data.MotionPattern.IdleMotion);

    }

    #endregion

    #region Initialize

    public void Initialize(QuestCharacterData data, MapCharacterModel frontPerson, GameObject soul)
    {
        FrontPerson = frontPerson;
        transform.SetLocalScale2D(Vector2.one * MapCharacterModelManager.Param.CharacterLocalScale);

        // Filling every slot with the start position makes the trail length zero, so
        // GetNextLocalPos keeps followers in place until the leader moves away.
        for (int i = 0; i < localPosHistory_.Length; ++i)
            localPosHistory_[i] = LocalPos;

        LastIndex = 0;

        InitializeAnimation(data);

        charaData_ = data;
        soul_ = soul;
    }

    protected virtual void Start()
    {
        // Movement only runs while the map field reports it is available.
        this.UpdateAsObservable()
            .Where(_ => MapField.Available)
            .Subscribe(_ => Check())
            .AddTo(this);

        // DistinctUntilChanged makes SetBool fire only when walking starts or stops, not every
        // frame.
        this.UpdateAsObservable()
            .Where(_ => CharaAnimator.isInitialized && CharaAnimator.gameObject.activeSelf)
            .Select(_ => IsWalking)
            .DistinctUntilChanged()
            .Subscribe(w => CharaAnimator.SetBool("IsWalking", w))
            .AddTo(this);

        // Reads charaData_ and soul_, so both must be assigned by Initialize first; the soul is
        // shown exactly when HP is zero or below.
        this.UpdateAsObservable()
            .Select(_ => charaData_.Hp > 0)
            .DistinctUntilChanged()
            .Subscribe(alive => {
                soul_.SetActive(!alive);
                CharaAnimator.gameObject.SetActive(alive);
            }).AddTo(this);

    }

    #endregion

    protected abstract void Check();

    protected abstract Vector2 LocalDest { get; }

    protected float CalcSpeed(float magnitude)
    {
        // The ratio is clamped to 0..1 and raising it to the power 1 leaves it unchanged; with an
        // interval of 2 and magnitude 1 it is 0.5, giving a speed halfway between min and max.
        var amount = Mathf.Pow(Mathf.Clamp(magnitude / IntervalLocalLength, 0, 1), 1);
        return MinMoveSpeed + amount * (MaxMoveSpeed - MinMoveSpeed);
    }

    protected void SaveLocalPosition()
    {
        var pos = LocalPos;
        var lastPos = localPosHistory_[LastIndex];

        // With 50 slots, each stored step is at least one fiftieth of the interval, so a full
        // buffer spans at least one interval of path.
        var resolution = IntervalLocalLength / localPosHistory_.Length;

        /// ほぼ動いてなかったらリターン
        var diff = pos - lastPos;
        var len = diff.magnitude;
        if (len < resolution)
            return;

        // Advances to the oldest slot and overwrites it.
        LastIndex = (LastIndex + 1) % localPosHistory_.Length;
        localPosHistory_[LastIndex] = pos;
    }

    public Vector2 GetNextLocalPos()
    {
        var ideal = LocalPos;
        var accumLen = 0f;

        for (int i = 0; i < localPosHistory_.Length; ++i)
        {
            // Walks from the newest entry backwards, summing segment lengths from the current
            // position.
            var index = (LastIndex + PrevIndex * i) % localPosHistory_.Length;
            var testPos = localPosHistory_[index];
            var length = Vector2.Distance(ideal, testPos);

            var newAccum = accumLen + length;
            if (newAccum > IntervalLocalLength)
            {
                // Interpolates inside the segment that crosses the interval; with interval 2,
                // accumLen 1.5 and length 1, clamp is 0.5, the segment's midpoint.
                var clamp = (IntervalLocalLength - accumLen) / length;
                return ideal + ((testPos - ideal) * clamp);
            }

            accumLen = newAccum;
            ideal = testPos;
        }

        // If the whole recorded path is shorter than the interval, the oldest stored position is
        // used.
        return localPosHistory_[(LastIndex + 1) % localPosHistory_.Length];
    }

    private const int historySize_ = 50;
}
