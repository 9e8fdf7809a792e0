/*
 * Checks that a serializable date and a string-to-int dictionary survive a JsonUtility round trip,
 * and that a date never set reads back as null or invalid.
 */
using System;
using UnityEngine;
using Xunit;

public class SerializationTests
{
    [Serializable]
    public class Counts : SerializableCollections.SerializableDictionary<string, int> { }

    [Serializable]
    public class CountsHolder
    {
        /// <summary>
        /// The dictionary sits in a field of a holder so that JsonUtility serializes it as part of
        /// an object.
        /// </summary>
        public Counts counts_ = new Counts();
    }

    [Fact]
    public void DatesAndDictionariesRoundTripThroughJsonUtility()
    {
        var banner = new BannerMasterData { beginDate_ = new SerializableDateTime(new DateTime(2026, 12, 14, 9, 30, 0)) };
        var read = JsonUtility.FromJson<BannerMasterData>(JsonUtility.ToJson(banner));
        Assert.Equal(new DateTime(2026, 12, 14, 9, 30, 0), read.beginDate_.DateTime);
        Assert.True(read.beginDate_ == banner.beginDate_);
        Assert.True(read.endDate_.IsNullOrInvalid());

        var holder = new CountsHolder();
        holder.counts_["Fishing"] = 2;
        holder.counts_["Mining"] = 5;
        // The += reads and rewrites the existing entry, so the round trip carries 3 for this key
        // and 5 for the other.
        holder.counts_["Fishing"] += 1;
        var counts = JsonUtility.FromJson<CountsHolder>(JsonUtility.ToJson(holder)).counts_;
        Assert.Equal(3, counts["Fishing"]);
        Assert.Equal(5, counts.GetValueOrDefault("Mining"));
        Assert.False(counts.ContainsKey("Insect"));
    }
}
