/// <summary>
/// String constants equal to Unity's seven built-in tags, for use wherever a tag name string is
/// expected.
/// </summary>
public static class TagName
{
	public const string Untagged = "Untagged";
	public const string Respawn = "Respawn";
	public const string Finish = "Finish";
	public const string EditorOnly = "EditorOnly";
	public const string MainCamera = "MainCamera";
	public const string Player = "Player";
	public const string GameController = "GameController";
}
