/*
 * Extension methods that convert a DayOfWeekSchedule to System.DayOfWeek and test whether a
 * schedule matches a weekday, in either argument order. The reversed IsMatch just forwards to the
 * first one.
 */
using System;

public static class DayOfWeekScheduleEx
{
	public static DayOfWeek ToDayOfWeek(this DayOfWeekSchedule self)
	{
		switch(self)
		{
			case DayOfWeekSchedule.Sunday:		return DayOfWeek.Sunday;
			case DayOfWeekSchedule.Monday:		return DayOfWeek.Monday;
			case DayOfWeekSchedule.Tuesday:		return DayOfWeek.Tuesday;
			case DayOfWeekSchedule.Wednesday:	return DayOfWeek.Wednesday;
			case DayOfWeekSchedule.Thursday:	return DayOfWeek.Thursday;
			case DayOfWeekSchedule.Friday:		return DayOfWeek.Friday;
			case DayOfWeekSchedule.Saturday:	return DayOfWeek.Saturday;
		}
		// Any value without a case above reaches this throw, including All when it is passed
		// straight to ToDayOfWeek.
		throw new ArgumentException("{0} can not cast to DayOfWeek".Formats(self));
	}

	public static bool IsMatch(this DayOfWeekSchedule self, DayOfWeek other)
	{
		// All matches every weekday. It is tested first, so ToDayOfWeek never receives All and
		// never throws for it.
		return (self == DayOfWeekSchedule.All) ? true : (self.ToDayOfWeek() == other);
	}
	public static bool IsMatch(this DayOfWeek self, DayOfWeekSchedule other)
	{
		return other.IsMatch(self);
	}
}
