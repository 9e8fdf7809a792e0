//-------------------------------------------------------------------------
/// <summary>
/// ヒット数でカウントを下げる型
/// </summary>
/// <typeparam name="T">状態異常型</typeparam>
public class AbnormalStateHitCount<T> : AbnormalStateCount<T> where T : AbnormalStateHitCount<T>
{
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    /// <param name="count">加算パラメータ</param>
    public AbnormalStateHitCount(AbnormalStateData data, int count)
    : base(data, count)
    {
    }

    #endregion

    #region プロパティ

    /// <summary>
    /// Reports the option value as a hit count. Here Count falls through CountDown calls such as
    /// BaiSema.Execute or ShieldBreak, not per turn.
    /// </summary>
    public override OptionValueType OptionType
    {
        get { return OptionValueType.HitCount; }
    }

    #endregion
}
