using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public static class CommandProperty
{
  /// <summary> 行動者 </summary>
  public enum CommandType
  {
    /// <summary> 攻撃者（戦闘用キャラ） </summary>
    Basic = 0,
    /// <summary> 攻撃者（サブキャラ/スキル） </summary>
    Skill,
    /// <summary> 攻撃者（サブキャラ/スペシャル） </summary>
    Special,
    /// <summary> 攻撃者（アラガミ） </summary>
    Aragami,
    /// <summary> 攻撃者（アシスト用） </summary>
    Assist,
  }

  /// <summary> 効果 </summary>
  public enum EffectType
  {
    /// <summary> 攻撃 </summary>
    Attack = 0,
    /// <summary> 固定ダメージ </summary>
    AttackFixed,
    /// <summary> レート攻撃（割合で減らす） </summary>
    AttackRate,
    /// <summary> SP回復不能攻撃 </summary>
    AttackSp,
    /// <summary> 回復 </summary>
    Heal,
    /// <summary> デバフ（HP中）回復 </summary>
    HealRely,
    /// <summary> 状態異常条件攻撃 </summary>
    AttackCondition,
    /// <summary> 状態異常条件回復 </summary>
    HealCondition,
    /// <summary> 状態異常条件消去 </summary>
    EraseCondition,
    /// <summary> ダメージ無効 </summary>
    ShieldBreak,
    /// <summary> 戦線復帰 </summary>
    Revive,
    /// <summary> 気力回復 </summary>
    HealSp,
    ///<summary> 特殊ゲージ増減 </summary>
    AffectSpecialMana,
    ///<summary> FEVERゲージ増減 </summary>
    AffectFeverMana,

    ///<summary> ヘイト増減 </summary>
    AffectHate,

    ///<summary> 基礎威力増減 </summary>
    AffectStrength,

    ///<summary> MaxHP 増減 </summary>
    AffectMaxHp,

    ///<summary> 消費SP </summary>
    AffectMasSp,

    ///<summary> HPを置き換える </summary>
    ReplaceHp,

    ///<summary> 召喚 </summary>
    Summon,

    ///<summary> 顔差分 </summary>
    ChangeImage,

    ///<summary> アラガミが変わる </summary>
    ChangeAragami,

    ///<summary> 陣営が変わる </summary>
    ChangeAlignment,

    ///<summary> コマンドテーブル変更 </summary>
    ChangeCommandTable,

    /// <summary> 逃走 </summary>
    Escape,
    /// <summary> 何もしない </summary>
    EffectOnly,
    /// <summary> 強制終了 </summary>
    Terminate,

  }

  /// <summary> 対象 </summary>
  public enum TargetType
  {
    /// <summary> 単体敵 </summary>
    SingleEnemy = 0,
    /// <summary> 単体味方 </summary>
    SingleAlly,
    /// <summary> 全体敵 </summary>
    EntireEnemy,
    /// <summary> 全体味方 </summary>
    EntireAlly,
    /// <summary> 敵ランダム </summary>
    RandomEnemy,
    /// <summary> 味方ランダム </summary>
    RandomAlly,
    /// <summary> 自身 </summary>
    Self,
    /// <summary> 前回攻撃で当たっている単体 </summary>
    SinglePrevHit,
    /// <summary> 前回攻撃で当たっている全体 </summary>
    EntirePrevHit,

    /// <summary>
    /// These four target types are not in IsAllyTarget, so IsEnemyTarget treats them as enemy
    /// targets. Only SingleTag counts as a single target.
    /// </summary>
    AlignmentOrderFix,

    AlignmentOrderPrio,

    SingleTag,

    EntireTag
  }

  /// <summary>
  /// カウンター行動のどのタイプか。
  /// </summary>
  public enum CounterType
  {
    /// <summary> 窒息攻撃に対するもの。 </summary>
    Asphyxial = 0,
    /// <summary> 敵の行動に対するもの。 </summary>
    Act,
    /// <summary> すでに条件を満たしている場合。 </summary>
    State,
    /// <summary> 先制攻撃に対するもの。 </summary>
    PreEmptive
  }

  /// <summary>
  /// カウンター行動が実行される条件。
  /// </summary>
  public enum CounterCondition
  {
    /// <summary> 無条件実行。 </summary>
    None = 0,
    /// <summary> 窒息状態。 </summary>
    Asphyxial,
    /// <summary> 被ダメージ。 </summary>
    Damaged,
    /// <summary> HPが定値以下。 </summary>
    LessHp,
    /// <summary> HPが定値以上。 </summary>
    GreaterHp,
    /// <summary> 自身の状態異常。 </summary>
    AbnormalStateSelf,
    /// <summary> 味方の状態異常。 </summary>
    AbnormalStateAlly,
    /// <summary> 指定IDが存在しない場合。 </summary>
    NotExistNo,
    /// <summary> 指定タグが存在しない場合。 </summary>
    NotExistTag,
    /// <summary> 指定全タグが存在しない場合。 </summary>
    NotExistTagAll,
    /// <summary>ランダム。 </summary>
    Random,
    /// <summary>先制攻撃を受けたとき。 </summary>
    PreEmptive,
  }

  /// <summary>
  /// Maps one-to-one onto the Malignant and Benign members of AbnormalType through
  /// ToAbnormalCategory and ToAbnormalType.
  /// </summary>
  public enum AbnormalCategory
  {
    /// <summary>なし</summary>
    None = 0,
    /// <summary>有益</summary>
    Benign,
    /// <summary>有害</summary>
    Malignant,
  }

  /// <summary>
  /// Only None has an explicit value. Inserting a member shifts the value of every member after it,
  /// including the hash from AbnormalTypeEqualityComparer.
  /// </summary>
  public enum AbnormalType
  {
    /// <summary> なし </summary>
    None = 0,
    /// <summary> きぜつ </summary>
    KnockOut,
    /// <summary> 窒息 </summary>
    Asphyxial,
    /// <summary> 悪性 </summary>
    Malignant,
    /// <summary> 増性 </summary>
    Benign,
    /// <summary> 失認 </summary>
    Apraxia,
    /// <summary> 衰弱 </summary>
    WeakPoint,
    /// <summary> 替え身 </summary>
    Replacement,
    /// <summary> 露蒼 </summary>
    Brumous,
    /// <summary> 死灯 </summary>
    CursedFlame,
    /// <summary> 死蝕 </summary>
    CursedDamage,
    /// <summary> 猛毒 </summary>
    Poison,

    /// <summary>麻痺</summary>
    Paralysis,
    /// <summary>暗闇</summary>
    Hallucination,
    /// <summary>盲目</summary>
    MentalPoison,
    /// <summary>睡眠</summary>
    Sleep,
    /// <summary>酩酊</summary>
    Drunk,
    /// <summary>腐食</summary>
    SealSkill,
    /// <summary>滅声</summary>
    SealSpecial,
    /// <summary>呪印</summary>
    SealAbility,
    /// <summary>枯れ</summary>
    SealEquipment,
    /// <summary>立っていられない</summary>
    Disagree,
    /// <summary>偏与変動</summary>
    PutDamageFluctuation,
    /// <summary>偏被変動</summary>
    GetDamageFluctuation,
    /// <summary>偏吸変動</summary>
    DamageFluctuation,
    /// <summary>偏癒変動</summary>
    PutCureFluctuation,
    /// <summary>偏回変動</summary>
    GetCureFluctuation,
    /// <summary>おじゃんや</summary>
    BaiSema,
    /// <summary>結界</summary>
    Wall,
    /// <summary>爆破割合</summary>
    CountBomb,
    /// <summary>被ダメージ反応</summary>
    DamageReact,
    /// <summary>被反射反応</summary>
    ReflectReact,
    /// <summary>被回復反応</summary>
    HealReact,
    /// <summary>時限爆弾</summary>
    TimeBomb,
    /// <summary>枯れ</summary>
    SealCounter,
    /// <summary>単霊無効</summary>
    SpecialDefFluctuation,
    /// <summary>フラグA</summary>
    FlagA,
    /// <summary>フラグB</summary>
    FlagB,
    /// <summary>フラグC</summary>
    FlagC,
  }

  public enum ButtonType
  {
    /// <summary>アタック</summary>
    Atk = 0,
    /// <summary>ヒール</summary>
    Heal,
    /// <summary>サポート</summary>
    Sup,
  }

  /// <summary>
  /// Only the listed effects return true. Any effect type added later returns false until it is
  /// listed here.
  /// </summary>
  public static bool IndependHitNum(EffectType type)
  {
    switch (type)
    {
      case EffectType.AttackCondition:
      case EffectType.HealCondition:
      case EffectType.EraseCondition:
      case EffectType.ShieldBreak:
      case EffectType.Revive:
      case EffectType.ReplaceHp:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Only EffectOnly skips the combo count.
  /// </summary>
  public static bool DontAddCombo(EffectType type)
  {
    return (type == EffectType.EffectOnly);
  }

  public static bool IsSingleTarget(this TargetType type)
  {
    switch (type)
    {
      case TargetType.SingleEnemy:
      case TargetType.SingleAlly:
      case TargetType.SinglePrevHit:
      case TargetType.SingleTag:
        return true;
      default:
        return false;
    }
  }

  public static bool IsAllyTarget(TargetType type)
  {
    switch (type)
    {
      case TargetType.SingleAlly:
      case TargetType.EntireAlly:
      case TargetType.RandomAlly:
      case TargetType.Self:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// This is the complement of IsAllyTarget, so every type not listed there counts as an enemy
  /// target, including the PrevHit, Alignment and Tag types.
  /// </summary>
  public static bool IsEnemyTarget(TargetType type)
  {
    return !IsAllyTarget(type);
  }

  /// <summary>
  /// Self with isAlly true gives true, and Self with isAlly false gives false. SingleEnemy with
  /// isAlly false gives true.
  /// </summary>
  public static bool IsMatchTeam(this CommandProperty.TargetType type, bool isAlly)
  {
    var isSameTeamTarget = CommandProperty.IsAllyTarget(type) && isAlly;
    var isOpponentTarget = CommandProperty.IsEnemyTarget(type) && !isAlly;
    return (isSameTeamTarget || isOpponentTarget);
  }
  
  /// <summary>
  /// HealCondition and HealSp count as heal commands here but are absent from IsHpHealTextCommand.
  /// </summary>
  public static bool IsHealCommand(EffectType type)
  {
    switch (type)
    {
      case EffectType.Heal:
      case EffectType.HealRely:
      case EffectType.HealCondition:
      case EffectType.Revive:
      case EffectType.HealSp:
        return true;
      default:
        return false;
    }
  }

  public static bool IsHpDamageCommand(EffectType type)
  {
    switch (type)
    {
      case EffectType.Attack:
      case EffectType.AttackFixed:
      case EffectType.AttackRate:
      case EffectType.ReplaceHp:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Same set as IsHpDamageCommand, but the two lists are separate, so changing one leaves the
  /// other as it is.
  /// </summary>
  public static bool IsHpDamageTextCommand(EffectType type)
  {
    switch (type)
    {
        case EffectType.Attack:
        case EffectType.AttackFixed:
        case EffectType.AttackRate:
        case EffectType.ReplaceHp:
        return true;
    }
    return false;
  }

  /// <summary>
  /// HealSp shows its text through IsSpHealTextCommand instead.
  /// </summary>
  public static bool IsHpHealTextCommand(EffectType type)
  {
    switch (type)
    {
        case EffectType.Heal:
        case EffectType.HealRely:
        case EffectType.Revive:
        return true;
    }
    return false;
  }

  public static bool IsSpHealTextCommand(EffectType type)
  {
    if (type == EffectType.HealSp) { return true; }
    return false;
  }

  public static bool IsSpDamageTextCommand(EffectType type)
  {
    if (type == EffectType.AttackSp) { return true; }
    return false;
  }

  public static string GetElementHitEffectName(Element element, int value)
  {
    // An empty name makes LoadEffect return null, so no element hit effect is loaded.
    if (value<=0 || element == default(Element) || element == Element.Void)
    {
      return string.Empty;
    }
    // The value picks a suffix letter: 1 gives A, 2 gives B, 3 gives C. Element X with value 2
    // gives "HitXB".
    string suf = ((char)('A' + value - 1)).ToString();
    return string.Format("Hit{0}{1}", element, suf);
  }

  /// <summary>
  /// Only the category members Malignant and Benign map across. Specific states such as Poison give
  /// None.
  /// </summary>
  public static AbnormalCategory ToAbnormalCategory(this AbnormalType type)
  {
    switch (type)
    {
      case AbnormalType.Malignant:
        return AbnormalCategory.Malignant;
      case AbnormalType.Benign:
        return AbnormalCategory.Benign;
      default:
        return AbnormalCategory.None;
    }
  }

  public static AbnormalType ToAbnormalType(this AbnormalCategory category)
  {
    switch (category)
    {
      case AbnormalCategory.Benign:
        return AbnormalType.Benign;
      case AbnormalCategory.Malignant:
        return AbnormalType.Malignant;
      default:
        return AbnormalType.None;
    }
  }
}

/// <summary>
/// A single shared comparer. The hash is the enum's int value.
/// </summary>
public class AbnormalTypeEqualityComparer : IEqualityComparer<CommandProperty.AbnormalType>
{
  public static readonly AbnormalTypeEqualityComparer default_ = new AbnormalTypeEqualityComparer();

  private AbnormalTypeEqualityComparer() { }

  public bool Equals(CommandProperty.AbnormalType x, CommandProperty.AbnormalType y)
  {
    return x == y;
  }

  public int GetHashCode(CommandProperty.AbnormalType obj)
  {
    return (int)obj;
  }
}
