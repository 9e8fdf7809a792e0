/// <summary>
/// Integer response codes held as constants; 503 matches HTTP Service Unavailable.
/// </summary>
public struct PausedAppResCode
{
	// アセットアップデート.
    public const int ResourceUpdate425  = 425;
	public const int ResourceUpdate426  = 426;
	public const int ForceAppUpdate     = 427;
	// 定期メンテナンス等.
	public const int Maintenance        = 503;
}
