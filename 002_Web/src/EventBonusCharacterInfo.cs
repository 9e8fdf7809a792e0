/// <summary>
/// ボーナスを適用されるキャラの情報
/// </summary>
public class EventBonusCharacterInfo
{
    /// <summary>
    /// Copies id_, yaorozuId_ and pointUpPer_ from the master row once, so later changes to the row
    /// are not reflected; isValid comes from the caller, and EventBonusMasterList passes true for
    /// rows in its valid list and false for the rest.
    /// </summary>
    public EventBonusCharacterInfo(EventBonusMasterData masterData, bool isValid)
    {
        BonusMasterId = masterData.id_;
        YaorozuMasterId = masterData.yaorozuId_;
        PointUpPer = masterData.pointUpPer_;
        IsValid = isValid;
    }

    /// <summary>
    /// 情報のマスターID
    /// </summary>
    public int BonusMasterId
    {
        get;
        private set;
    }

    /// <summary>
    /// 適用される御霊のマスターID
    /// </summary>
    public int YaorozuMasterId
    {
        get;
        private set;
    }

    /// <summary>
    /// ポイント上昇率
    /// </summary>
    public int PointUpPer
    {
        get;
        private set;
    }

    /// <summary>
    /// ボーナスキャラが持っているかどうか
    /// </summary>
    public bool IsValid
    {
        get;
        private set;
    }
}
