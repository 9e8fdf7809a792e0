/// <summary>
/// The answers of the common yes/no dialogs, as the index their callback receives.
/// </summary>
public static class CommonDialog
{
	public enum ResponseType
	{
		Yes = TopDialog.YesIndex,
		No = TopDialog.NoIndex,
	}
}
