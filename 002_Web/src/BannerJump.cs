/// <summary>
/// Targets a banner can jump to; None stands for no jump.
/// </summary>
public enum BannerJump
{
	None,
	URL,
	Notice,
	Gacha,
	Help,
	Quest,
	Shop,
}
