/// <summary>
/// Fog variants: one level fog and one event fog.
/// </summary>
public enum FogType
{
	Level1,
	Event1,
}
