/*
 * Holds the generic overwrite rule for status ailments. OverWrite accepts only a newcomer of the
 * same concrete type T and asks CanOverWrite first. It then copies the data, time and permanence,
 * and calls OverWriteImpl for subclass fields. CanOverWrite checks in order: permanence, a
 * differing element, a larger absolute effect value, a better option value, and finally
 * CanOverWriteImpl.
 */
using UnityEngine;

//-------------------------------------------------------------------------
/// <summary>
/// 状態異常クラスのベースクラスのテンプレートクラス
/// </summary>
/// <typeparam name="T">状態異常型</typeparam>
public abstract class AbnormalStateTemplate<T> : AbnormalState where T : AbnormalStateTemplate<T>
{
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    public AbnormalStateTemplate(AbnormalStateData data)
    : base(data)
    {
    }

    #endregion

    #region プロパティ

    public virtual Element Element
    {
        get { return Element.None; }
    }

    public virtual int EffectValue
    {
        get { return Data.EffectValue; }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// 上書き
    /// </summary>
    /// <param name="state">新規状態異常</param>
    /// <returns>上書き可否 true:可</returns>
    public override bool OverWrite(AbnormalState state)
    {
        T s = state as T;

        if (s == null)
        {
            return false;
        }

        if (!CanOverWrite(s))
        {
            return false;
        }

        // Permanence can be gained here but is never cleared.
        Data = state.Data;
        Time = state.Time;

        if (state.Permanent)
        {
            Perpetuate();
        }

        OverWriteImpl(s);

        return true;
    }

    /// <summary>
    /// 上書き可能か
    /// </summary>
    /// <param name="state">新規状態異常</param>
    /// <returns>true:可</returns>
    protected virtual bool CanOverWrite(T state)
    {
        if (state.Permanent != Permanent)
        {
            // When permanence differs, it decides alone: the newcomer wins only if it is the
            // permanent one.
            return state.Permanent;
        }

        if ((this.Element != Element.None) && (this.Element != state.Element))
        {
            // A state bound to a specific element is always replaced by a newcomer with a
            // different element.
            return true;
        }

        if (Mathf.Abs(state.Data.EffectValue) != Mathf.Abs(Data.EffectValue))
        {
            return Mathf.Abs(state.Data.EffectValue) > Mathf.Abs(Data.EffectValue);
        }

        if (AddedOptionValue != state.AddedOptionValue)
        {
            if ((state.AddedOptionValue < 0) || (AddedOptionValue < 0))
            {
                // A negative value counts as infinite and best. With -1 against 3, the smaller
                // value wins, so infinity replaces a finite count, and a finite newcomer never
                // replaces infinity.
                return state.AddedOptionValue < AddedOptionValue;
            }

            // Otherwise the larger count wins, e.g. 5 over 3.
            return state.AddedOptionValue > AddedOptionValue;
        }

        return CanOverWriteImpl(state);
    }

    /// <summary>
    /// 上書き内部処理
    /// </summary>
    /// <param name="state">新規状態異常</param>
    /// <returns>上書き可否 true:可</returns>
    protected virtual bool OverWriteImpl(T state)
    {
        return true;
    }

    /// <summary>
    /// 上書き可否 内部用
    /// </summary>
    /// <param name="state">新規状態異常</param>
    /// <returns>上書き可否 true:可</returns>
    protected virtual bool CanOverWriteImpl(T state)
    {
        // A newcomer equal in every compared respect does not overwrite by default.
        return false;
    }
    #endregion
}
