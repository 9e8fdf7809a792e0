/*
 * Models an abnormal status on a battle character and the UI objects that show it, plus an
 * extension that maps each option-value kind to a display unit text. Its lifecycle runs like this:
 * the constructor stamps the UTC time, CreateEffect stores a release callback and builds a fresh
 * effect and icon under a parent, and SetRelease marks the state released, destroys those objects
 * and fires the callback. Perpetuate sets Permanent, which makes IsRepair and IsRemove false
 * whatever the data allows. Subclasses supply the overwrite rule and may override the option type,
 * the added option value and Update.
 */
using UnityEngine;
using System;

/// <summary>
/// AbnormalStateの拡張メソッド定義
/// </summary>
public static class AbnormalStateEx
{
    /// <summary>
    /// OptionValueの単位を取得する.
    /// </summary>
    public static string ToUnitSign(this AbnormalState.OptionValueType self)
    {
        // Each listed kind maps to a localized text key through MixedTextStringEx.ToMixed; None
        // and any other value give an empty string.
        switch (self) {
        case AbnormalState.OptionValueType.Turn:        return MixedTextStringEx.ToMixed("BattlePauseAbnlTurnSign");
        case AbnormalState.OptionValueType.HitCount:    return MixedTextStringEx.ToMixed("BattlePauseAbnlHitSign");
        case AbnormalState.OptionValueType.Damage:      return MixedTextStringEx.ToMixed("BattlePauseAbnlDmgSign");
        default:                                        return string.Empty;
        }
    }
}

/// <summary>
/// 異常状態
/// </summary>
public abstract class AbnormalState
{
    /// <summary>
    /// 残り時間の表記タイプ(優先度順)
    /// </summary>
    public enum OptionValueType
    {
        /// <summary>
        /// None is 0 and the rest follow in declared order (Turn 1, HitCount 2, Damage 3), so their
        /// order is also their priority.
        /// </summary>
        None = 0,
        Turn,     //!< ターン
        HitCount, //!< ヒット回数
        Damage,   //!< ダメージ量
    };

    /// <summary>
    /// Permanent is not assigned here, so every new state starts non-permanent until Perpetuate is
    /// called.
    /// </summary>
    public AbnormalState(AbnormalStateData data)
    {
        Data = data;
        CharaEffect = null;
        Icon = null;
        IsRelease = false;
        onRelease_ = null;

        // Records when the state was applied in UTC; the setter is public, so callers may restamp
        // it.
        Time = DateTime.UtcNow;
    }

    /// <summary>
    /// 戦闘データ
    /// </summary>
    public AbnormalStateData Data { get; protected set; }

    /// <summary>
    /// 上書きを許可する場合true
    /// </summary>
    public abstract bool OverWrite(AbnormalState state);

    /// <summary>
    /// キャラクターUI用エフェクトオブジェクト
    /// </summary>
    public GameObject CharaEffect { get; private set; }

    /// <summary>
    /// アイコンに貼り付けるアニメーション
    /// </summary>
    public GameObject Icon { get; private set; }

    /// <summary>
    /// ターン経過や次のWaveへ遷移しても消えない：true,消える（期間が切れる）：false
    /// </summary>
    public bool Permanent { get; private set; }

    /// <summary>
    /// 加算オプション値
    /// </summary>
    public virtual int AddedOptionValue { get { return -1; } }

    /// <summary>
    /// 反映されたタイミング
    /// </summary>
    public DateTime Time { get; set; }

    /// <summary>
    /// 異常回復可能か調べる
    /// </summary>
    public bool IsRepair { get { return Data.IsRepair && !Permanent; } }

    /// <summary>
    /// 異常解除可能か調べる
    /// </summary>
    public bool IsRemove { get { return Data.IsRemove && !Permanent; } }

    /// <summary>
    /// 解除済みの場合true
    /// </summary>
    public bool IsRelease { get; private set; }

    /// オプション値の種類
    public virtual OptionValueType OptionType { get { return OptionValueType.None; } }

    /// リソース更新
    public virtual void Update() { }

    /// <summary>
    /// キャラクターUI用のエフェクトを作成
    /// </summary>
    public void CreateEffect(Transform parent, System.Action onRelease)
    {
        // A null parent returns before anything changes, so any earlier callback and objects stay
        // as they were.
        if(parent == null) {
            return;
        }

        // The callback is replaced on each call, and only the most recent one fires in SetRelease.
        onRelease_ = onRelease;

        // Old objects are destroyed first, so calling CreateEffect again never leaves earlier
        // copies behind.
        DestroyEffect();

        if (Data.CharaEffect != null) {
            // The character effect is created through the data's own Instantiate under the parent,
            // without keeping world position.
            CharaEffect = Data.CharaEffect.Instantiate(parent, false);
        }

        if (Data.Icon != null) {
            Icon = GameObject.Instantiate(Data.Icon, parent, false);
            // The icon is created inactive, so it stays hidden until something else enables it.
            Icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// キャラクターUI用のエフェクトを削除
    /// </summary>
    public void DestroyEffect()
    {
        // Each reference is set to null after Destroy, so repeated calls, and the call from
        // SetRelease, skip objects already handled.
        if (CharaEffect != null) {
            UnityEngine.Object.Destroy(CharaEffect);
            CharaEffect = null;
        }

        if (Icon != null) {
            UnityEngine.Object.Destroy(Icon);
            Icon = null;
        }
    }

    /// <summary>
    /// 属性に変換
    /// </summary>
    public static Element ConvElement(int option)
    {
        // Any integer that is not a declared Element value maps to Element.None instead of an
        // undefined enum value.
        return System.Enum.IsDefined(typeof(Element), option) ? (Element)option : Element.None;
    }

    /// <summary>
    /// 異常を解除します
    /// </summary>
    public void SetRelease()
    {
        // The flag is set before the cleanup and the callback, so the callback already sees
        // IsRelease as true.
        IsRelease = true;
        DestroyEffect();

        // No callback is stored when CreateEffect was never called or returned early on a null
        // parent.
        if (onRelease_ != null) {
            onRelease_();
        }
    }

    /// <summary>
    /// 異常を永続化します.
    /// </summary>
    public void Perpetuate()
    {
        // Nothing here sets Permanent back to false, so once perpetuated a state can never be
        // repaired or removed through IsRepair or IsRemove.
        Permanent = true;
    }

    private Action onRelease_;
}
