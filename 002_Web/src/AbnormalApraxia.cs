/// <summary>
/// 行動不能状態異常
/// </summary>
public class AbnormalApraxia : AbnormalStateTurn<AbnormalApraxia>
{
    //-------------------------------------------------------------------------
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    /// <param name="turn">加算パラメータ</param>
    public AbnormalApraxia(AbnormalStateData data, int turn)
    : base(data, turn)
    {
    }

    #endregion
}
