//-------------------------------------------------------------------------
/// <summary>
/// ターンでカウントを下げる型
/// </summary>
/// <typeparam name="T">状態異常型</typeparam>
public abstract class AbnormalStateTurn<T> : AbnormalStateCount<T> where T : AbnormalStateTurn<T>
{
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    /// <param name="turn">加算パラメータ</param>
    public AbnormalStateTurn(AbnormalStateData data, int turn)
    : base(data, turn)
    {
    }

    #endregion

    #region プロパティ

    public int Turn
    {
        // Turn is the remaining count.
        get { return this.Count; }
    }

    public override OptionValueType OptionType
    {
        get { return OptionValueType.Turn; }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update()
    {
        // One turn is taken off per call; TurnEnd calls this once per state. At zero the state is
        // flagged, and TurnEnd's Remove purges it. Permanent or infinite states keep their count.
        CountDown();
    }
    #endregion
}
