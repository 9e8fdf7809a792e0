/*
 * Holds a date window plus the time it was last set up, and tests whether a moment falls within
 * the window.
 */
using System;
using UnityEngine;

public class MenuLoginParameter
{
    public MenuLoginParameter()
    {
        checkTime_ = DateTime.Now;
        start_ = DateTime.Today;
        end_ = DateTime.Today;
    }

	public DateTime CheckTime { get { return checkTime_; } }

    public void Setup(DateTime start, DateTime end)
    {
        checkTime_ = DateTime.Now;
        start_ = start;
        end_ = end;
        // Moves the end to 23:59:59 of its day, so the last day counts in full. An end given at
        // midnight becomes one second before the next midnight.
        end_ = EndDateAddHMS(end_);
    }

    public bool InDate(DateTime dateTime)
    {
        // Both bounds are inclusive.
        return (start_.CompareTo(dateTime) <= 0 && end_.CompareTo(dateTime) >= 0);
    }

    public static DateTime EndDateAddHMS(DateTime endDate)
    {
        return endDate.Add(new System.TimeSpan(23,59,59));
    }

    private DateTime checkTime_;
    private DateTime start_;
    private DateTime end_;
}
