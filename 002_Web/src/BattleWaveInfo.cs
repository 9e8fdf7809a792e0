/// <summary>
/// 現在Wave情報.
/// </summary>
public class BattleWaveInfo
{
    /// <summary>
    /// Current wave number.
    /// </summary>
    public int waveNo_;
    /// <summary>
    /// Total number of waves.
    /// </summary>
    public int waveNum_;
    public BattleWaveData waveData_;
}
