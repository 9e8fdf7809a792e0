/*
 * Stores a DateTime as text in value_ so that it serializes as a string. The DateTime property
 * parses that text on every read and formats it on every write. IsNull and IsValid inspect the
 * text, and equality compares the stored text.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A DateTime that JsonUtility and the master data can store, as text "yyyy/MM/dd HH:mm:ss".
/// Empty text is no date (IsNull).
/// </summary>
[Serializable]
public class SerializableDateTime
{
    public const string format_ = "yyyy/MM/dd HH:mm:ss";

    [SerializeField]
    private string value_ = string.Empty;

    public SerializableDateTime()
    {
    }

    public SerializableDateTime(DateTime dateTime)
    {
        DateTime = dateTime;
    }

    public DateTime DateTime
    {
        get
        {
            DateTime ret;
            // When parsing fails, for example on empty or malformed text, ret stays
            // DateTime.MinValue, and that is returned.
            DateTime.TryParseExact(value_, format_, CultureInfo.InvariantCulture, DateTimeStyles.None, out ret);
            return ret;
        }
        set
        {
            // The format keeps whole seconds only, so milliseconds and Kind are lost. 12:00:00.750
            // reads back as 12:00:00.
            value_ = value.ToString(format_, CultureInfo.InvariantCulture);
        }
    }

    public bool IsNull
    {
        get { return string.IsNullOrEmpty(value_); }
    }

    /// <summary>
    /// Holds a date that reads back.
    /// </summary>
    public bool IsValid
    {
        get
        {
            DateTime ret;
            return !IsNull && DateTime.TryParseExact(value_, format_, CultureInfo.InvariantCulture, DateTimeStyles.None, out ret);
        }
    }

    public static implicit operator DateTime(SerializableDateTime self)
    {
        // A null self throws NullReferenceException.
        return self.DateTime;
    }

    public static bool operator ==(SerializableDateTime a, SerializableDateTime b)
    {
        if (ReferenceEquals(a, b)) return true;
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
        // Equality is on the text, so two empty instances are equal.
        return a.value_ == b.value_;
    }

    public static bool operator !=(SerializableDateTime a, SerializableDateTime b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return this == obj as SerializableDateTime;
    }

    public override int GetHashCode()
    {
        return (value_ ?? string.Empty).GetHashCode();
    }
}
