/// <summary>
/// Voice slots for an assist character: three speeches and a battle cut-in.
/// </summary>
public enum AssistVoice
{
	Speech1,
	Speech2,
	Speech3,
	BattleCutin,
}
