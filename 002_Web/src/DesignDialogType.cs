/// <summary>
/// Three dialog design styles: scroll, archive and monument.
/// </summary>
public enum DesignDialogType
{
	Scroll,
	Archive,
	Monument,
}
