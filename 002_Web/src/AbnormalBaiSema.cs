//-------------------------------------------------------------------------
/// <summary>
/// ガード硬化状態異常
/// </summary>
public class AbnormalBaiSema : AbnormalStateHitCount<AbnormalBaiSema>
{
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    /// <param name="count">加算パラメータ</param>
    public AbnormalBaiSema(AbnormalStateData data, int count)
    : base(data, count)
    {
    }

    #endregion

    #region プロパティ

    /// <summary>
    /// 属性
    /// </summary>
    public override Element Element
    {
        // Element.None stands for "any element"; other values come from the data's OptionValue
        // through ConvElement.
        get { return ConvElement(Data.OptionValue); }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// ダメージ軽減処理の実行
    /// </summary>
    /// <param name="element">対象属性</param>
    /// <returns>軽減量</returns>
    public float Execute(Element element)
    {
        float amount = 0;

        // A state tied to one element reduces damage only for that element. A mismatch returns 0
        // without using up a hit.
        if ((this.Element != Element.None) && (this.Element != element))
        {
            return amount;
        }

        if (IsRelease)
        {
            return amount;
        }

        // EffectValue is a percentage, so 25 becomes 0.25. CountDown then takes one hit, unless
        // the state is permanent or infinite. When the count reaches zero it flags the state for
        // release.
        amount = EffectValue / 100.0f;

        CountDown();

        return amount;
    }
    #endregion
}
