/*
 * Stores a time of day as separate hour, minute and second fields, serializable by Unity, readable
 * from a DateTime and written out as zero-padded text.
 */
using System;
using UnityEngine;
using SQLite;

[Serializable]
[SQLDefineRenameAttribute( "time" )]
public class TimeofDay : MasterData.ISerializer, ISQLSerializer
{
	[SerializeField]
	private int hour_;

	[SerializeField]
	private int minute_;

	[SerializeField]
	private int second_;

	public TimeofDay()
	{ }

	public TimeofDay( int hour, int minutes, int second )
	{
		Hour	= hour;
		Minute	= minutes;
		Second	= second;
	}

	public int Hour
	{
		get
		{
			return hour_;
		}
		set
		{
			hour_ = value;
		}
	}

	public int Minute
	{
		get
		{
			return minute_;
		}
		set
		{
			minute_ = value;
		}
	}

	public int Second
	{
		get
		{
			return second_;
		}
		set
		{
			second_ = value;
		}
	}

	public TimeofDay Clone()
	{
		return new TimeofDay( Hour, Minute, Second );
	}

	#region ISerializer

	public void OnDeserialize( object from )
	{
		// The argument must be a boxed DateTime; fractional seconds are dropped.
		DateTime time	= (DateTime)from;
		Hour			= time.Hour;
		Minute			= time.Minute;
		Second			= time.Second;
	}

	public string OnSerialize()
	{
		return ToString();
	}

	#endregion

	#region ISQLSerializer

	public string SerializedValue()
	{
		// Quotes the text for use as an SQL value, e.g. '07:05:03'.
		return string.Format ( "'{0}'", ToString () );
	}

	#endregion

	public override string ToString()
	{
		// No range checks are made, so an hour of 123 prints as three digits.
		return string.Format( "{0:D2}:{1:D2}:{2:D2}", Hour, Minute, Second );
	}
}
