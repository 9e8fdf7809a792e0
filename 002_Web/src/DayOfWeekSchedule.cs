/// <summary>
/// Schedule days; All comes first, so Sunday is 1 and Saturday is 7.
/// </summary>
public enum DayOfWeekSchedule
{
	All,
	Sunday,
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday,
}
