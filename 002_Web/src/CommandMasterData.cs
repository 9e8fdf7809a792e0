/*
 * Holds one command row shared by the command tables: identity and text, element and amount,
 * targeting and effect type, linked ability and abnormal state ids, hit settings, and animation,
 * effect and reaction data. Aragami and skill rows subclass it, and the basic and assist tables
 * store it directly. Most members are read-only getters over serialized fields. CalcHitNum and
 * ActionMotionSpeed derive values, and three setters plus the editor-only SET_ID can change a row
 * after loading.
 */
using UnityEngine;
using System;
using System.Diagnostics;


[Serializable]
public class CommandMasterData
{
	[SerializeField][MasterDataField] private string id_;
	[SerializeField][MasterDataField] private string name_;
	[SerializeField][MasterDataField] private string description_;
	[SerializeField][MasterDataField] private bool hasCommandName_;
	[SerializeField][MasterDataField] private bool hasCutin_;
	[SerializeField][MasterDataField] private Element element_;
	[SerializeField][MasterDataField] private int amount_;
	[SerializeField][MasterDataField] private CommandProperty.TargetType targetType_;
	[SerializeField][MasterDataField] private CommandProperty.EffectType effectType_;
	/// <summary>
	/// These two ids are checked by CommandMasterDataBundle against the ability and abnormal state
	/// loaders.
	/// </summary>
	[SerializeField][MasterDataField] private string abilityId_;
	[SerializeField][MasterDataField] private string abnormalStateId_;

	/// <summary>
	/// A positive value fixes the hit count outright. Zero or less makes CalcHitNum derive the
	/// count from the character's hit number times hitCoef_.
	/// </summary>
	[SerializeField][MasterDataField] private int hitNum_;
	[SerializeField][MasterDataField] private float hitCoef_ = 1.0f;		//!< *2, とか。

    /// <summary>
    /// The initializers in this class (100, 1.0, 0.2, Direct, string.Empty) are what a newly
    /// constructed row holds before any field is filled.
    /// </summary>
    [SerializeField][MasterDataField] private float successRatePercent_ = 100.0f;
    [SerializeField][MasterDataField] private bool hasMissEffect_;

	//! 何回やるか。独立特殊アクション用。
	[SerializeField][MasterDataField] private int replayNum_;
    //! 追加で処理するアクションID 専用.
	[SerializeField][MasterDataField] private string additionalCommandId_;

    #region Animation
    [SerializeField][MasterDataField] private MoveType moveType_;	//!< 行動アニメーションの種類.
	[SerializeField][MasterDataField] private float moveTimeCoef_ = 1.0f;
    [SerializeField][MasterDataField] private float actionStartDelay_;
    [SerializeField][MasterDataField] private string animationName_;	//!< 再生される行動アニメーション名.
	[SerializeField][MasterDataField] private float actionMotionSpeed_ = 1.0f;
    #endregion

    #region Effect
    [SerializeField][MasterDataField] private string actionEffectId_ = string.Empty;			//!< 再生される行動エフェクトID (初期位置はターゲットの位置).	
	[SerializeField][MasterDataField] private string bulletEffectId_ = string.Empty;			//!< 飛んでいくエフェクト(マホガン).
	[SerializeField][MasterDataField] private BulletMoveType bulletMoveType_ = BulletMoveType.Direct;		//!< 飛ぶタイプの種類.
	[SerializeField][MasterDataField] private float bulletMoveTimeCoef_ = 1.0f;
    [SerializeField][MasterDataField] private string hitEffectId_ = string.Empty;				//!< 当たった時のエフェクトID.
    [SerializeField][MasterDataField] private bool overlayDefaultEffect_;                      //!< 属性エフェクトを上書きする
    [SerializeField][MasterDataField] private int overlayElementHitEffect_;                   //!< 属性エフェクトを上書く条件の属性
    [SerializeField][MasterDataField] private float hitEffectScale_ = 1.0f;						//!< HitEffectSize.
	[SerializeField][MasterDataField] private float hitEffectPositionSizeRate_ = 1.0f;
	[SerializeField][MasterDataField] private float hitEffectInterval_ = 0.2f;
    #endregion

    #region Reaction

    [SerializeField][MasterDataField] private ReactionType enemyReactionType_;		//!< ターゲット敵に再生される.
	[SerializeField][MasterDataField] private string screenEffectId_;				//!< 背景にかかるエフェクト.
	[SerializeField][MasterDataField] private Voice voiceType_;
    #endregion Reaction

    public string Id { get { return id_; } }
	public string Name { get { return name_; } }
	public string Description { get { return description_; } }
	public bool HasCommandName { get { return hasCommandName_; } }
	public bool HasCutin { get { return hasCutin_; } }
	public Element Element { get { return element_; } }

	public int Amount { get { return amount_; } }
	public CommandProperty.TargetType TargetType { get { return targetType_; } }
	public CommandProperty.EffectType EffectType { get { return effectType_; } }
	public string AbilityId { get { return abilityId_; } }
	public string AbnormalStateId { get { return abnormalStateId_; } }

	/// <summary>
	/// With hitNum_ 0, charaHitNum 3 and hitCoef_ 1.5, Ceil(4.5) gives 5. With hitNum_ 2, the
	/// result is 2 whatever the character has. The outer Max keeps the result at least 1, so
	/// charaHitNum 0 still yields 1.
	/// </summary>
	public int CalcHitNum(int charaHitNum)
	{
		return UnityEngine.Mathf.Max(1, (hitNum_ <= 0) ? (int)UnityEngine.Mathf.Ceil((float)charaHitNum * hitCoef_) : hitNum_);
	}

    public float SuccessRatePercent { get { return successRatePercent_; } }
    public bool HasMissEffect { get { return hasMissEffect_; } }
    public int ReplayNum { get { return replayNum_; } }
    public string AdditionalCommandId { get { return additionalCommandId_; } }

    public MoveType MoveType { get { return moveType_; } }
    public float MoveTimeCoef { get { return moveTimeCoef_; } }
    public float ActionStartDelay { get { return actionStartDelay_; } }
    public string AnimationName { get { return animationName_; } }
    /// <summary>
    /// A stored speed of zero or less yields 1.0. For example, 0 gives 1.0 and 1.5 gives 1.5.
    /// </summary>
    public float ActionMotionSpeed { get { return (actionMotionSpeed_ <= 0) ? 1.0f : actionMotionSpeed_; } }

	public string ActionEffectId { get { return actionEffectId_; } }
	public string BulletEffectId { get { return bulletEffectId_; } }
	/// <summary>
	/// BulletMoveType, BulletMoveTimeCoef and HitEffectInterval are the only properties with
	/// setters, so they are the only ones callers can change on a loaded row.
	/// </summary>
	public BulletMoveType BulletMoveType { get { return bulletMoveType_; } set { bulletMoveType_ = value; } }
	public float BulletMoveTimeCoef { get { return bulletMoveTimeCoef_; } set { bulletMoveTimeCoef_ = value; } }
	public string HitEffectId { get { return hitEffectId_; } }
    public bool OverlayDefaultEffect { get { return overlayDefaultEffect_; } }
    public int OverlayElementHitEffect { get { return overlayElementHitEffect_; } }
    public float HitEffectScale { get { return hitEffectScale_; } }
	public float HitEffectPositionSizeRate { get { return hitEffectPositionSizeRate_; } }
	public float HitEffectInterval { get { return hitEffectInterval_; } set { hitEffectInterval_ = value; } }

	public ReactionType EnemyReactionType { get { return enemyReactionType_; } }
    public string ScreenEffectId { get { return screenEffectId_; } }
    public Voice VoiceType { get { return voiceType_; } }

	/// <summary>
	/// Both the basic and assist tables store plain CommandMasterData. LoadAssist is also the
	/// loader that assist validations pass to ASSERT_CHECK.
	/// </summary>
	public static CommandMasterData LoadBasic(string id)
	{
        return BasicCommandMasterDataBundle.Load(id);
    }

	public static CommandMasterData LoadAssist(string id)
	{
        return AssistCommandMasterDataBundle.Load(id);
	}

    /// <summary>
    /// Because of Conditional, calls to SET_ID are dropped wherever UNITY_EDITOR is not defined, so
    /// only editor builds can change id_ after loading.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void SET_ID(string id)
    {
        id_ = id;
    }
}
